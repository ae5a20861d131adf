/*
 * A cutscene command that opens skin selection for every item in a skin set, or applies stored
 * choices at once on startup. ProcessCommandData must run first to read skinSetId from the command
 * data. In Start, a missing set completes the command at once. Otherwise the command gathers each
 * item's skin controller, hands them to the selection UI, and completes on the next skin selection
 * signal. In ExecuteInstant, each item gets its selected skin applied instantly; an item with no
 * selection is first given skin 0 and a warning is logged.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class StartSkinSetSelection : CutsceneCommand, IExecuteOnStartup
{
    public enum Params
    {
        SkinSetId
    }

    [Inject]
    private SkinSelectionSignal skinSelectionSignal;

    [Inject]
    private SkinSelectionUIHelper skinSelectionUIHelper;

    [Inject]
    private com.calnero.puzzlecafe.AreaLoader _areaLoader;
    [Inject]
    private ItemDataManager _itemDataManager;
    [Inject]
    private AreaDataManager _areaDataManager;
    [Inject]
    private SkinInfoManager _skinInfoManager;

    /// <summary>
    /// Both Start and ExecuteInstant parse this with int.Parse, so it must hold an integer.
    /// </summary>
    public string skinSetId;

    public override void Start()
    {
        base.Start();

        SkinSetData skinSetData = _skinInfoManager.GetSkinSetData(int.Parse(skinSetId));
        if (skinSetData == null)
        {
            Debug.Log("StartSkinSetSelection cutscene command , SkinSetData not found for item : " + skinSetId);
            Complete();
            return;
        }
        else
        {
            List<MapItemSkinController> skinnableItems = new List<MapItemSkinController>();
            // Each item id is resolved to its item data, then its loaded map object, then the skin
            // controller on its visual, including inactive children.
            foreach (int itemId in skinSetData.itemIdList)
            {
                var itemData = _itemDataManager.GetItemById (itemId);
                var item = _areaLoader.GetItem (itemData).gameObject;
                var visual = item.GetComponentInChildren<MapItemVisualController> (true);
                var skin = visual.SkinController;
                skinnableItems.Add(skin);
            }

            // Only called when the set data exists; with no data the command completes above.
            skinSelectionUIHelper.StartSkinSetSelection (skinnableItems, skinSetData);
        }

        // With set data the command completes only when a skin selection signal arrives, so the
        // cutscene stays blocked until then.
        skinSelectionSignal.Listen(OnSkinSelectionSignal);
    }

    /// <summary>
    /// Completes on the first signal whatever its values, then stops listening so a later signal
    /// cannot complete it again.
    /// </summary>
    void OnSkinSelectionSignal(bool isInSelectionMode , bool isCutsceneRunning)
    {
        Complete();
        skinSelectionSignal.Unlisten(OnSkinSelectionSignal);
    }

    public override void ProcessCommandData()
    {
        if (commandData == null)
            return;

        // The parameter key is the enum name, "SkinSetId".
        skinSetId = commandData.GetParam(Params.SkinSetId.ToString());
    }

    public void ExecuteInstant ()
    {
        SkinSetData skinSetData = _skinInfoManager.GetSkinSetData(int.Parse(skinSetId));
        if (skinSetData == null)
            return;
        foreach (int itemId in skinSetData.itemIdList)
        {
            var itemData = _itemDataManager.GetItemById (itemId);
            int index = _skinInfoManager.GetSelectedSkin (itemData.id);

            // A negative index means no recorded selection. Skin 0 is unlocked and selected so the
            // item has a valid skin before the command is built.
            if (index < 0) {
                LogManager.sendLogWarningEvent ("Selected skin not found for item, fixing for itemId : " + itemId, FluxCore.LogPriority.Medium, "AreaLoader", "ProcessSkinSelectionsForItemList", null);
                index = 0;
                _skinInfoManager.UnlockSkin (itemId, index);
                _skinInfoManager.SetSkinSelected (itemId, index);
            }

            SetItemVisualState state = new SetItemVisualState ().SetData (new SetItemVisualState.Data ()
            {
                commandType = VisualCommandTypes.SetSkin,
                areaId = itemData.areaId.ToString(),
                itemId = itemData.id.ToString(),
                parameters = new Dictionary<string, string>(){ {"index", index.ToString()} }
            });
            state.executeInstantly = true;

            // The map item is found by the area's template name and the item's template name, not
            // by their ids.
            _areaLoader.GetMapArea (_areaDataManager.GetAreaById(itemData.areaId).templateName).GetItem (itemData.templateName).VisualController.ExecuteVisualCommand(state, state.data.parameters);

            ReportSkinSelectionMismatches (itemId);
        }
    }

    private void ReportSkinSelectionMismatches(int skinnedItemId)
    {
        // An item that no longer counts as skinned only gets a critical log entry; nothing else
        // changes.
        if (!_skinInfoManager.IsItemSkinned (skinnedItemId)) {
            LogManager.sendLogErrorEvent ("SkinnedItem (in skin data) not exists in task info anymore , itemId : " + skinnedItemId, FluxCore.LogPriority.Critical, "AreaLoader", "ReportSkinSelectionMismatches", null, 0);
            return;
        }
    }
}
