/*
 * A test canvas for playing cutscenes. It can play one from local data by name, or one fetched
 * through the API requester by id or name. It can also rebuild the map up to a quest, toggle
 * locator markers, and switch between the test and editor scenes. Button listeners are wired at
 * once, but areas are loaded only after area data is ready. During a play, both play buttons stay
 * disabled until the cutscene promise resolves or the fetch fails. A static QuickPlayData record
 * is played on the first frame, and the editor scene is loaded once it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.puzzlecafe;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Zenject;

public class CutsceneTestCanvasController : MonoBehaviour
{
    /// <summary>
    /// Being static, it keeps its value across scene loads. Update plays it once and then clears
    /// it.
    /// </summary>
    public static CutsceneData QuickPlayData;

    [Inject]
    private AreaLoader areaLoader;
    [Inject]
    private AreaDataManager areaDataManager;
    [Inject]
    private LocatorLoader locatorLoader;
    [Inject]
    private CutsceneManager cutsceneManager;
    [Inject]
    private ExtendedQuestManager extendedQuestManager;

    public Text cutsceneId;
    public Button playServerCutsceneButton;
    public Button playLocalCutsceneButton;

    public Text questId;
    public Button progressToQuestButton;

    public Button loadCutsceneEditorButton;
    public Button reloadSceneButton;

    public Toggle locatorToggle;

    #region old cutscene code

    private CutsceneApiRequester _cutsceneApiRequester;
    #endregion

    IEnumerator Start()
    {
        _cutsceneApiRequester = new CutsceneApiRequester();

        playServerCutsceneButton.onClick.AddListener(OnClickPlayCutscnene);
        playLocalCutsceneButton.onClick.AddListener(OnClickPlayLocalCutscnene);
        loadCutsceneEditorButton.onClick.AddListener(OnClickLoadCutsceneEditor);
        reloadSceneButton.onClick.AddListener(OnClickReloadScene);
        progressToQuestButton.onClick.AddListener(OnProgressToQuest);
        locatorToggle.onValueChanged.AddListener(OnLocatorToggle);

        yield return new WaitUntil (() => areaDataManager.IsReady ());
        PrepareAreas ();
    }

    /// <summary>
    /// Shows or hides every locator of every area to match the toggle.
    /// </summary>
    void OnLocatorToggle(bool value)
    {
        foreach (var area in areaDataManager.GetAreaList ()) 
        {
            if(value)
                locatorLoader.GetLocators (area.id).ForEach(l => l.Show()); 
            else
                locatorLoader.GetLocators (area.id).ForEach(l => l.Hide()); 
            
        }
    }

    /// <summary>
    /// Runs on the first frame only, because it disables itself at the end. Clearing QuickPlayData
    /// keeps a later load of this scene from replaying it.
    /// </summary>
    void Update()
    {
        if (QuickPlayData != null) 
        {
            cutsceneManager.PlayCutSceneByData (QuickPlayData).Then (() => 
            {
                SceneManager.LoadScene ("CutsceneEditorSceneFixed");
            });
        }

        QuickPlayData = null;
        enabled = false;
    }

    void OnProgressToQuest()
    {
        // The quest id text must parse as an integer, since int.Parse throws otherwise.
        var backtrace = extendedQuestManager.GetBackTraceCutScenes (int.Parse(questId.text), true);
        areaLoader.ProcessMap (backtrace);
    }

    void PrepareAreas()
    {
        foreach (var area in areaDataManager.GetAreaList()) 
        {
            areaLoader.LoadArea (area);
        }
    }

    public void OnClickLoadCutsceneEditor()
    {
        SceneManager.LoadScene ("CutsceneEditorSceneFixed");
    }

    public void OnClickReloadScene()
    {
        SceneManager.LoadScene ("CutsceneTestScene");
    }

    void OnClickPlayLocalCutscnene()
    {
        // Empty input is ignored.
        if (string.IsNullOrEmpty (cutsceneId.text))
            return;

        // Disabling both buttons keeps a second play from starting. For an unknown name, the
        // promise is already resolved, so they re-enable at once.
        playServerCutsceneButton.interactable = false;
        playLocalCutsceneButton.interactable = false;
        cutsceneManager.PlayCutsceneByName (cutsceneId.text).Then (() => 
        {
            playServerCutsceneButton.interactable = true;
            playLocalCutsceneButton.interactable = true;
        });
    }

    public void OnClickPlayCutscnene()
    {
        if (string.IsNullOrEmpty (cutsceneId.text))
            return;

        int id;
        string paramType;
        // Numeric text such as "42" is sent as an id, and other text such as "intro" as a name.
        // The raw text is the value in both cases.
        if (int.TryParse (cutsceneId.text, out id)) 
        {
            paramType = "id";
        }
        else
        {
            paramType = "name";
        }

        string val = cutsceneId.text;
        playServerCutsceneButton.interactable = false;
        playLocalCutsceneButton.interactable = false;
        _cutsceneApiRequester.Read(paramType, val, cutsceneData => 
        {
            cutsceneManager.PlayCutSceneByData (cutsceneData).Then (() => 
                {
                    playServerCutsceneButton.interactable = true;
                    playLocalCutsceneButton.interactable = true;
                });
        },
        (string errorString) => 
        {
            // On a fetch error, the buttons are re-enabled so the user can retry.
            playServerCutsceneButton.interactable = true;
            playLocalCutsceneButton.interactable = true;
            Debug.LogError (errorString);
        });
    }

    /// <summary>
    /// Posts every local cutscene record through the requester as a new entry and logs each result
    /// or error.
    /// </summary>
    private void SendAllDataToPanel()
    {
        foreach (var cs in cutsceneManager.GetCutsceneDataList ()) 
        {
            _cutsceneApiRequester.Create(cs, (CutsceneData data) => Debug.Log(data), (string error) => Debug.LogError(error));
        }
    }

    /// <summary>
    /// Same as above but sends each record as an update.
    /// </summary>
    private void SendAllDataToPanelAsUpdate()
    {
        foreach (var cs in cutsceneManager.GetCutsceneDataList ()) 
        {
            _cutsceneApiRequester.Update(cs, (CutsceneData data) => Debug.Log(data), (string error) => Debug.LogError(error));
        }
    }

    /// <summary>
    /// Reads all remote records, then deletes each one by its id.
    /// </summary>
    private void WipePanel()
    {
        _cutsceneApiRequester.Read ((List<CutsceneData> cutscenes) => 
        {
            Debug.Log (cutscenes);
            cutscenes.ForEach(cutscene => 
            {
                _cutsceneApiRequester.Delete(cutscene.id, (CutsceneData data) => Debug.Log(data), (string error) => Debug.LogError(error));;
            });
        }, (string error) => Debug.LogError(error));
    }
}
