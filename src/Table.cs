using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A table with the seats of its chairs' shown skins. A group is given a table that is free; its
/// guests may stand once the sit duration has passed since the first of them sat.
/// </summary>
public class Table
{
    public string name;

    private readonly List<MapItemVisualController> _chairs;
    private float _sitDuration;
    private float _sitStart;
    private int _sitCount;
    private int _assignedFrame = -1;

    public Table(string name, List<MapItemVisualController> chairs)
    {
        this.name = name;
        _chairs = chairs;
    }

    private List<MapLocatorGroupComponent> Seats
    {
        get { return _chairs.SelectMany(c => c.GetActiveLocatorGroups()).Where(g => g.HasSitLocator()).ToList(); }
    }

    public int GetChairCount()
    {
        return Seats.Count;
    }

    /// <summary>
    /// Free while nobody sits or holds a seat, and not given to a group in this frame already.
    /// </summary>
    public bool IsFree()
    {
        return _sitCount == 0 && _assignedFrame != Time.frameCount && !Seats.Any(s => s.IsReserved());
    }

    public void SetSitDuration(float duration)
    {
        _sitDuration = duration;
        _assignedFrame = Time.frameCount;
    }

    public MapLocatorGroupComponent GetSuitableLocator()
    {
        return Seats.FirstOrDefault(s => !s.IsReserved());
    }

    public void OnSit()
    {
        if (_sitCount++ == 0)
        {
            _sitStart = Time.time;
        }
    }

    public void OnStand()
    {
        _sitCount--;
    }

    public bool CanStand()
    {
        return Time.time - _sitStart >= _sitDuration;
    }

    public override string ToString()
    {
        return name;
    }
}
