using System;

/// <summary>
/// A dish of the café's menu; the starting dishes are unlocked from the start.
/// </summary>
[Serializable]
public class FoodData
{
    public int id;
    public string name;
    public string spriteName;
    public bool unlocked;
}
