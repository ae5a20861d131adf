using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Lets the player choose the skin of an item, or of a skin set's items together, on a panel of
/// choices: a choice shows its skin on the map at once and the confirm button keeps the one shown.
/// SkinSelectionSignal tells when the choice starts and ends, and whether a cutscene runs meanwhile.
/// </summary>
public class SkinSelectionUIHelper : MonoBehaviour
{
    private const string PanelPath = "Prefabs/SkinSelection/SkinSelectionPanel";

    [Inject] private SkinSelectionSignal _skinSelectionSignal;
    [Inject] private SkinInfoManager _skinInfoManager;
    [Inject] private CutsceneManager _cutsceneManager;
    [Inject] private PopupManager _popupManager;

    public void StartSkinSelection(MapItemSkinController skinController)
    {
        SkinGroup group = _skinInfoManager.GetSkinGroup(skinController.ItemId);
        List<string> choices = skinController.Skins.Select((s, i) => group != null && i < group.skinList.Count ? group.skinList[i].name : s.name).ToList();
        Open(new List<MapItemSkinController> { skinController }, choices);
    }

    public void StartSkinSetSelection(List<MapItemSkinController> skinControllers, SkinSetData skinSetData)
    {
        int count = skinControllers.Min(c => c.Skins.Count);
        Open(skinControllers, Enumerable.Range(1, count).Select(i => "Set " + skinSetData.id + "." + i).ToList());
    }

    private void Open(List<MapItemSkinController> items, List<string> choices)
    {
        bool cutsceneRunning = _cutsceneManager.IsAnyCutsceneRunning();
        GameObject panel = Instantiate(Resources.Load<GameObject>(PanelPath), _popupManager.DefaultCanvas, false);
        panel.name = "SkinSelectionPanel";
        Button template = panel.transform.Find("Choice").GetComponent<Button>();
        int chosen = Mathf.Max(items[0].CurrentSkin, 0);
        for (int i = 0; i < choices.Count; i++)
        {
            int index = i;
            Button choice = Instantiate(template, template.transform.parent, false);
            choice.name = choices[i];
            choice.GetComponentInChildren<Text>().text = choices[i];
            choice.onClick.AddListener(() =>
            {
                chosen = index;
                items.ForEach(item => item.SetSkin(index, true));
            });
        }
        template.gameObject.SetActive(false);

        panel.transform.Find("Confirm").GetComponent<Button>().onClick.AddListener(() =>
        {
            foreach (MapItemSkinController item in items)
            {
                item.SetSkin(chosen, true);
                _skinInfoManager.UnlockSkin(item.ItemId, chosen);
                _skinInfoManager.SetSkinSelected(item.ItemId, chosen);
            }
            Destroy(panel);
            _skinSelectionSignal.Fire(false, cutsceneRunning);
        });
        _skinSelectionSignal.Fire(true, cutsceneRunning);
    }
}
