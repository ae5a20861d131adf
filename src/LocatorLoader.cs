/*
 * Instantiates each area's locator prefab and caches its MapAreaLocatorController under the area's
 * template name. The query methods resolve an area id through the injected AreaDataManager and
 * then look up the cached controller. LoadLocators must have run for an area before its queries
 * return anything. For an area that is not loaded, the queries return an empty list, or null for a
 * single locator.
 */
using System.Collections.Generic;
using Zenject;
using UnityEngine;

public class LocatorLoader
{
    public const string postFix = "_Locators";

    [Inject]
    private AreaDataManager areaDataManager;

    private Dictionary<string, MapAreaLocatorController> mapLocatorGroupDict = new Dictionary<string, MapAreaLocatorController>();

    public void LoadLocators(AreaData area)
    {
        string instanceName = area.templateName + postFix;

        // An area without a locator prefab is skipped and stays unloaded.
        GameObject locator = area.GetLocator();

        if (locator == null)
        {
            return;
        }
        
        GameObject go = GameObject.Instantiate(locator);
        go.name = instanceName;
        // Loading the same area again replaces the dictionary entry, and the earlier instance is
        // not destroyed. A prefab without the controller stores null.
        mapLocatorGroupDict[area.templateName] = go.GetComponent<MapAreaLocatorController>();
    }

    public MapAreaLocatorController GetLocatorGroup(AreaData area)
    {
        if (mapLocatorGroupDict != null && mapLocatorGroupDict.ContainsKey(area.templateName))
        {
            return mapLocatorGroupDict[area.templateName];
        }
        return null;
    }

    public List<MapLocatorGroupComponent> GetLocatorGroupList(int areaId, LocatorTypeDefinitions.LocatorGroupTypes type)
    {
        AreaData data = areaDataManager.GetAreaById(areaId);
        MapAreaLocatorController controller = GetLocatorGroup(data);
        if (controller != null)
        {
            return controller.GetLocatorGroupList(type);
        }
        // Each call builds a new empty list.
        return new List<MapLocatorGroupComponent>();
    }

    public MapLocator GetLocator(int areaId, string locatorName)
    {
        AreaData data = areaDataManager.GetAreaById(areaId);
        MapAreaLocatorController controller = GetLocatorGroup(data);
        // An unloaded area gives no locator, as a missing name does.
        return controller != null ? controller.GetLocator(locatorName) : null;
    }

    public List<MapLocator> GetLocators(int areaId)
    {
        AreaData data = areaDataManager.GetAreaById(areaId);
        MapAreaLocatorController controller = GetLocatorGroup(data);
        if (controller != null)
        {
            return controller.GetLocators();
        }
        // Unlike the other queries, this one logs an error when the controller is missing.
        Debug.LogError("Cannot find MapAreaLocatorController for area:" + areaId);
        return new List<MapLocator>();
    }
}
