/*
 * Holds the skin collection asset and the player's skin choices. InitializeManager loads the
 * asset, waits until no asset load is pending and the data manager is ready, and then marks the
 * manager ready. Lookups search the collection's lists and return the first match. Selection and
 * unlock changes are written back through SyncFluxData under the "Skins" key.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

/// <summary>
/// The items' skins and skin sets, and the player's choice of skin per item, kept with the player's
/// data; ready once both are read.
/// </summary>
public class SkinInfoManager : BaseManager<SkinInfoManager>
{
    private const string CollectionPath = "SkinGroupCollection";
    private const string DataKey = "Skins";

    [Inject] private DataManager _dataManager;

    private SkinGroupCollection _collection;

    protected override IEnumerator InitializeManager()
    {
        // The callback fills _collection. The lookups below dereference _collection, so they must
        // not run before the load finishes.
        ReadCollection<SkinGroupCollection>(CollectionPath, collection => { _collection = collection; });
        yield return new WaitWhile(IsWaitingAnyAsset);
        yield return new WaitUntil(_dataManager.IsReady);
        SetManagerReady();
    }

    private SkinSelectionData Data
    {
        // GetFluxData is called on every read, so each method works with whatever the data manager
        // holds at that moment.
        get { return _dataManager.GetFluxData<SkinSelectionData>(DataKey); }
    }

    public bool IsItemSkinned(int itemId)
    {
        return GetSkinGroup(itemId) != null;
    }

    public SkinGroup GetSkinGroup(int itemId)
    {
        // Returns null when no group has this item id, which is what IsItemSkinned tests.
        return _collection.skinGroups.Find(g => g.itemId == itemId);
    }

    public SkinSetData GetSkinSetData(int skinSetId)
    {
        return _collection.skinSets.Find(s => s.id == skinSetId);
    }

    /// <summary>
    /// -1 when the player has not chosen a skin for the item.
    /// </summary>
    public int GetSelectedSkin(int itemId)
    {
        int index;
        // For example, if Selected holds {12:2}, item 12 gives 2 and item 7 gives -1.
        return Data.Selected.TryGetValue(itemId, out index) ? index : -1;
    }

    public void SetSkinSelected(int itemId, int index)
    {
        SkinSelectionData data = Data;
        data.Selected[itemId] = index;
        _dataManager.SyncFluxData(DataKey, data, false);
    }

    public void UnlockSkin(int itemId, int index)
    {
        SkinSelectionData data = Data;
        List<int> unlocked;
        // The first unlock for an item creates its list.
        if (!data.Unlocked.TryGetValue(itemId, out unlocked))
        {
            data.Unlocked[itemId] = unlocked = new List<int>();
        }

        // A repeated unlock changes nothing and does not sync. Unlocking (12, 2) twice leaves [2]
        // and syncs once.
        if (!unlocked.Contains(index))
        {
            unlocked.Add(index);
            _dataManager.SyncFluxData(DataKey, data, false);
        }
    }
}
