using System;
using System.Collections.Generic;

/// <summary>
/// The skins of one item.
/// </summary>
[Serializable]
public class SkinGroup
{
    public int itemId;
    public List<SkinInfo> skinList = new List<SkinInfo>();
}
