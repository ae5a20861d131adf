using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using UnityEngine;

/// <summary>
/// Serves the map areas read from the Areas collection; ready once the collection is read.
/// </summary>
public class AreaDataManager : BaseManager<AreaDataManager>
{
    private const string CollectionPath = "Areas";

    private AreaDataCollection _areaDataCollection;

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<AreaDataCollection>(CollectionPath, collection => { _areaDataCollection = collection; });
        yield return new WaitWhile(IsWaitingAnyAsset);
        SetManagerReady();
    }

    public List<AreaData> GetAreaList()
    {
        return _areaDataCollection.areaList;
    }

    /// <summary>
    /// Returns null when no area has that id.
    /// </summary>
    public AreaData GetAreaById(int id)
    {
        return _areaDataCollection.areaList.Find(a => a.id == id);
    }
}
