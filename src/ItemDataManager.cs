/*
 * Manager that loads the "Items" ItemDataCollection asynchronously and then answers item lookups
 * by id, by template name plus area, or by area. InitializeManager stores the collection from the
 * ReadCollection callback, waits until no asset is pending, and only then signals ready. The
 * lookups read the collection directly, so they need the manager to be ready first.
 */
using System.Collections.Generic;
using System.Diagnostics;
using com.calnero.managers;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class ItemDataManager : BaseManager<ItemDataManager>
{
    private ItemDataCollection _itemDataCollection;
    
    protected override bool IsPersistent
    {
        get { return false; }
    }

    protected override System.Collections.IEnumerator InitializeManager()
    {
        ReadCollection<ItemDataCollection>("Items", delegate (ItemDataCollection collection)
        {
            _itemDataCollection = collection;
        });
        // Waiting until IsWaitingAnyAsset is false lets the ReadCollection callback run, so the
        // collection is set before SetManagerReady.
        yield return new WaitWhile(IsWaitingAnyAsset);
        SetManagerReady();
    }

    public override void AddDelegate(ISubscriber subscriber)
    {

    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    public ItemData GetItemById(int id)
    {
        return _itemDataCollection.itemList.Find(i=>i.id == id);
    }
    
    public ItemData GetItemByTemplateName(string templateName, int areaId)
    {
        // Both the template name and the area id must match, and the first such item is returned,
        // or null.
        return _itemDataCollection.itemList.Find(i => i.templateName == templateName && i.areaId == areaId);
    }
    
    public List<ItemData> GetItemListByAreaId(int areaId)
    {
        // FindAll builds a new list, which is empty when no item has this area id.
        return _itemDataCollection.itemList.FindAll(i => i.areaId == areaId);
    }
}
