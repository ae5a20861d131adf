/*
 * Asset that maps area ids to their tables, with AreaTableData holding one area's entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SeatItemsCollection : ScriptableObject
{
    [SerializeField] 
    public List<AreaTableData> TableChairs;

    public List<TableData> GetTableDataOf(int areaId)
    {
        AreaTableData areaTableData = TableChairs.Find(tableData => tableData.AreaId == areaId);
        // An area with no entry gets a new empty list. A found entry returns the asset's own list,
        // so editing it changes the asset.
        return areaTableData == null ? new List<TableData>() : areaTableData.TableChairs;
    }
}

[Serializable]
public class AreaTableData
{
    public int AreaId;
    public List<TableData> TableChairs;
}
