/*
 * Runs one visual command on a map item. The command comes from cutscene command data or from a
 * Data object passed through SetData. On Start the item is looked up by its numeric id. The rest
 * of the parameters go to the item's visual controller, and the state completes once the
 * controller's promise resolves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenject;

/// <summary>
/// Changes an item's visual through its MapItemVisualController; made from cutscene data (AreaId,
/// ItemId, CommandType, optional Instant, and the command's own parameters such as index) or in code
/// with SetData.
/// </summary>
public class SetItemVisualState : TransitionState
{
    /// <summary>
    /// The names of these values are the command-data keys this state reads for itself, so they are
    /// left out of the parameters passed on.
    /// </summary>
    public enum Params
    {
        AreaId,
        ItemId,
        CommandType,
        Instant
    }

    public class Data
    {
        public VisualCommandTypes commandType;
        public string areaId;
        public string itemId;
        public Dictionary<string, string> parameters = new Dictionary<string, string>();
    }

    [Inject] private com.calnero.puzzlecafe.AreaLoader _areaLoader;
    [Inject] private ItemDataManager _itemDataManager;

    public Data data;

    public SetItemVisualState SetData(Data data)
    {
        this.data = data;
        return this;
    }

    public override void Start()
    {
        base.Start();
        // itemId is parsed with int.Parse, so an id that is not numeric throws FormatException.
        com.calnero.puzzlecafe.MapItem item = _areaLoader.GetItem(_itemDataManager.GetItemById(int.Parse(data.itemId)));
        item.VisualController.ExecuteVisualCommand(this, data.parameters).Then(() => Complete());
    }

    public override void ProcessCommandData()
    {
        // For example, keys {AreaId, ItemId:5, CommandType, index:2} leave {index:2} in
        // data.parameters.
        List<string> own = Enum.GetNames(typeof(Params)).ToList();
        data = new Data
        {
            commandType = (VisualCommandTypes) Enum.Parse(typeof(VisualCommandTypes), commandData.GetParam(Params.CommandType.ToString())),
            areaId = commandData.GetParam(Params.AreaId.ToString()),
            itemId = commandData.GetParam(Params.ItemId.ToString()),
            parameters = commandData.parameters.Where(p => !own.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value)
        };
        // Instant counts only when it is present and reads as true; otherwise the state does not
        // execute instantly.
        executeInstantly = commandData.HasParam(Params.Instant.ToString()) && commandData.GetBoolParam(Params.Instant.ToString());
    }
}
