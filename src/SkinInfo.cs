using System;
using com.calnero.managers.exchangeManager;

/// <summary>
/// One skin of an item: its index among the item's skins, its name and price.
/// </summary>
[Serializable]
public class SkinInfo
{
    public int index;
    public string name;
    public ExchangeData price;
}
