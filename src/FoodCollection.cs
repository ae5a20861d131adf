using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu, as the "Foods" data holds it.
/// </summary>
public class FoodCollection : ScriptableObject
{
    public List<FoodData> foods = new List<FoodData>();
}
