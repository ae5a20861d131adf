/*
 * Serializable record of one item's ids, price, names and skinnable flag.
 */
using System;

[Serializable]
public class ItemData
{
    public int id;
    public int areaId;
    public int price;
    public string name;
    public string templateName;
    public bool skinnable;
}
