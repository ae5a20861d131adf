using System.Collections.Generic;
using System.Linq;
using com.calnero.puzzlecafe;
using UnityEngine;
using Zenject;

/// <summary>
/// The café's tables as the seat data pairs tables and chairs, read once the map is loaded; finds a
/// free table for a group of customers.
/// </summary>
public class SeatingManager
{
    private const string CollectionPath = "SeatItemsCollection";
    private const int CafeAreaId = 1;

    [Inject] private AreaLoader _areaLoader;
    [Inject] private ItemDataManager _itemDataManager;

    private List<Table> _tables;

    private List<Table> Tables
    {
        get
        {
            if (_tables == null)
            {
                _tables = Resources.Load<SeatItemsCollection>(CollectionPath).GetTableDataOf(CafeAreaId).Select(CreateTable).ToList();
            }

            return _tables;
        }
    }

    private Table CreateTable(TableData data)
    {
        List<MapItemVisualController> chairs = data.ChairItemIds
            .Select(id => _areaLoader.GetItem(_itemDataManager.GetItemById(id)).VisualController)
            .ToList();
        return new Table(_itemDataManager.GetItemById(data.TableItemId).templateName, chairs);
    }

    /// <summary>
    /// The most chairs a free table has; 0 when no table is free.
    /// </summary>
    public int GetMaxSuitableChairCountForGroups()
    {
        return Tables.Where(t => t.IsFree()).Select(t => t.GetChairCount()).DefaultIfEmpty().Max();
    }

    /// <summary>
    /// A free table with chairs for the group, picked at random; null when none fits.
    /// </summary>
    public Table GetSuitableTableFor(int customerCount)
    {
        return Tables.FindAll(t => t.IsFree() && t.GetChairCount() >= customerCount).GetRandomElement();
    }
}
