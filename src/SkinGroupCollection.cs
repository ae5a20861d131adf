using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skinned items and the skin sets, as the "SkinGroupCollection" data holds them.
/// </summary>
public class SkinGroupCollection : ScriptableObject
{
    public List<SkinGroup> skinGroups = new List<SkinGroup>();
    public List<SkinSetData> skinSets = new List<SkinSetData>();
}
