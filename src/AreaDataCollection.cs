using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The area list as loaded from the Areas data asset.
/// </summary>
public class AreaDataCollection : ScriptableObject
{
    public List<AreaData> areaList = new List<AreaData>();
}
