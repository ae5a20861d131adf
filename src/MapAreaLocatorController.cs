using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The root of an area's locator prefab: finds its locators by name and its groups by type.
/// </summary>
public class MapAreaLocatorController : MonoBehaviour
{
    public MapLocator GetLocator(string locatorName)
    {
        return GetLocators().Find(l => l.name == locatorName);
    }

    public List<MapLocator> GetLocators()
    {
        return GetComponentsInChildren<MapLocator>(true).ToList();
    }

    public List<MapLocatorGroupComponent> GetLocatorGroupList(LocatorTypeDefinitions.LocatorGroupTypes type)
    {
        return GetComponentsInChildren<MapLocatorGroupComponent>(true).Where(g => g.GroupType == type).ToList();
    }
}
