/*
 * Bootstraps the cutscene editor scene. Awake initializes the item interaction singleton. Start
 * then waits until the item, asset bundle and area managers all report ready, and loads every area
 * the area manager lists.
 */
using UnityEngine;
using System.Collections;
using com.calnero.puzzlecafe;
using Zenject;
using cs;

public class CutsceneEditorSceneLoader : MonoBehaviour {

    #region Injected Variables

    [Inject]
    private ItemDataManager _itemDataManager;
    [Inject]
    private AreaLoader _areaLoader;
    [Inject]
    private AreaDataManager _areaDataManager;
    [Inject]
    private CharacterInfoManager _characterInfoManager;
    [Inject]
    private Calnero.AssetBundles.ConditionalLoader.AssetBundleManager _assetBundleManager;
    [Inject]
    private DialogManager _dialogManager;

    #endregion

	private void Awake() {
		FluxCore.SingletonComponent<ItemInteractionManager>.Instance.Init();
    }

    IEnumerator Start () {
        // WaitUntil re-checks the predicate once per frame, so no area loads before all three
        // managers are ready.
        yield return new WaitUntil(() => IsManagersReady());
        foreach(var areaData in _areaDataManager.GetAreaList()) {
            _areaLoader.LoadArea(areaData);
        }
	}

    bool IsManagersReady() {
        return _itemDataManager.IsReady() && _assetBundleManager.IsReady() && _areaDataManager.IsReady();
    }
}
