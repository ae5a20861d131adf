using System;
using System.Collections.Generic;

/// <summary>
/// Items whose skins are chosen together, skin index for skin index.
/// </summary>
[Serializable]
public class SkinSetData
{
    public int id;
    public List<int> itemIdList = new List<int>();
}
