/*
 * Runs skin selection for a map item in two ways. As a cutscene step, Start finds the item's skin
 * controller, opens the selection UI and completes on the first skin selection signal. Through
 * ExecuteInstant it skips the UI and applies the item's saved skin directly by running a SetSkin
 * visual command on the map item. Both paths use itemId, which is read from command data when
 * there is any.
 */
using System.Collections.Generic;
using com.calnero.puzzlecafe;
using FluxCore;
using UnityEngine;
using Zenject;

public class StartSkinSelection : CutsceneCommand, IExecuteOnStartup
{
    [Inject] private SkinSelectionUIHelper _skinSelectionUiHelper;
    [Inject] private SkinSelectionSignal _skinSelectionSignal;
    [Inject] private SkinInfoManager _skinInfoManager;
    [Inject] private AreaLoader _areaLoader;
    [Inject] private ItemDataManager _itemDataManager;
    [Inject] private AreaDataManager _areaDataManager;
    public string itemId;

    public enum Params
    {
        ItemId
    }


    public override void Start()
    {
        base.Start();
        GameObject itemObj = _areaLoader.GetItem(_itemDataManager.GetItemById(int.Parse(itemId))).gameObject;
        MapItemVisualController visualController = itemObj.GetComponentInChildren<MapItemVisualController>(true);
        MapItemSkinController skinController = visualController.SkinController;
        _skinSelectionUiHelper.StartSkinSelection(skinController);
        _skinSelectionSignal.Listen(OnSkinSelectionSignal);
    }

    /// <summary>
    /// Both signal arguments are ignored; any signal completes the command and removes this
    /// listener.
    /// </summary>
    private void OnSkinSelectionSignal(bool isEnter, bool isCutsceneRunning)
    {
        Complete();
        _skinSelectionSignal.Unlisten(OnSkinSelectionSignal);
    }

    public override void ProcessCommandData()
    {
        // With no command data the method leaves itemId unchanged, so the public field keeps
        // whatever value was set on it before ExecuteInstant.
        if (commandData == null) return;

        itemId = commandData.GetParam(Params.ItemId.ToString());
    }

    public void ExecuteInstant()
    {
        int id = int.Parse(itemId);
        ItemData data = _itemDataManager.GetItemById(id);

        int skinIndex = _skinInfoManager.GetSelectedSkin(data.id);


        #region Fix
        // A negative index means no saved selection. In that case skin 0 is unlocked, selected and
        // applied, and a low-priority warning is logged.
        if (skinIndex < 0)
        {
            LogManager.sendLogWarningEvent("Selected skin not found for item, fixing for itemId : "+id, LogPriority.Low, "AreaLoader", "ProcessSkinSelectionsForItemList", null);
            skinIndex = 0;
            _skinInfoManager.UnlockSkin(id, skinIndex);
            _skinInfoManager.SetSkinSelected(id, skinIndex);
        }

        #endregion
        
        
        
        SetItemVisualState setItemVisualStateCommand = new SetItemVisualState().SetData(
            new SetItemVisualState.Data
            {
                commandType = VisualCommandTypes.SetSkin,
                areaId = data.areaId.ToString(),
                itemId = data.id.ToString(),
                parameters = new Dictionary<string, string> { { "index", skinIndex.ToString() } }
            });

        setItemVisualStateCommand.executeInstantly = true;
        // The item is found here by its area's template name and its own template name, not by the
        // item lookup that Start uses.
        MapItem item = _areaLoader.GetMapArea(_areaDataManager.GetAreaById(data.areaId).templateName)
                .GetItem(data.templateName);

        item.VisualController.ExecuteVisualCommand(setItemVisualStateCommand, setItemVisualStateCommand.data.parameters);
        
        // After the skin is applied, a high-priority error is logged if the skin data no longer
        // lists this item as skinned.
        ReportSkinSelectionMismatches(id);
    }

    private void ReportSkinSelectionMismatches(int skinnedItemId)
    {
        if (!_skinInfoManager.IsItemSkinned(skinnedItemId))
        {
            LogManager.sendLogErrorEvent(
                "SkinnedItem (in skin data) not exists in task info anymore , itemId : " + skinnedItemId,
                LogPriority.High, "AreaLoader", "ReportSkinSelectionMismatches", null);
        }
    }
}
