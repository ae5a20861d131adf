using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Editor controller holding the area, locator type and locator dropdowns: choosing an area lists its
/// locator types, a type its locators, and a locator selects it.
/// </summary>
public class CSELocatorSelectionController : MonoBehaviour
{
    [Inject]
    AreaDataManager areaDataManager;

    [Inject]
    LocatorLoader locatorLoader;

    public Dropdown areaDropdown;
    public Dropdown locatorTypeDropdown;
    public Dropdown locatorDropdown;

    public Action<AreaData> OnAreaChangedAction;

    /// <summary>
    /// The locator chosen in the dropdowns; its marker shows on the map.
    /// </summary>
    public MapLocator SelectedLocator { get; private set; }

    private List<MapLocator> _areaLocators = new List<MapLocator>();

    /// <summary>
    /// Lists the areas once their data is read, and the chosen area's locators once an area is built.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitUntil(() => areaDataManager.IsReady());
        List<AreaData> areas = areaDataManager.GetAreaList();
        areaDropdown.ClearOptions();
        areaDropdown.AddOptions(areas.Select(a => a.name).ToList());
        areaDropdown.onValueChanged.AddListener(index => OnAreaChanged(areas[index]));
        locatorTypeDropdown.onValueChanged.AddListener(index => FillLocators());
        locatorDropdown.onValueChanged.AddListener(index => SelectLocator());
        yield return new WaitUntil(() => areas.Any(a => locatorLoader.GetLocatorGroup(a) != null));
        OnAreaChanged(areas[areaDropdown.value]);
    }

    /// <summary>
    /// Lists the area's locator types (an area without locators lists none).
    /// </summary>
    private void OnAreaChanged(AreaData area)
    {
        _areaLocators = locatorLoader.GetLocatorGroup(area) != null ? locatorLoader.GetLocators(area.id) : new List<MapLocator>();
        locatorTypeDropdown.ClearOptions();
        locatorTypeDropdown.AddOptions(_areaLocators.Select(l => l.GetType().Name).Distinct().ToList());
        locatorTypeDropdown.RefreshShownValue();
        FillLocators();
        if (OnAreaChangedAction != null)
        {
            OnAreaChangedAction(area);
        }
    }

    private void FillLocators()
    {
        locatorDropdown.ClearOptions();
        if (locatorTypeDropdown.options.Count > 0)
        {
            string type = locatorTypeDropdown.options[locatorTypeDropdown.value].text;
            locatorDropdown.AddOptions(_areaLocators.Where(l => l.GetType().Name == type).Select(l => l.name).ToList());
        }
        locatorDropdown.RefreshShownValue();
        SelectLocator();
    }

    private void SelectLocator()
    {
        if (SelectedLocator != null)
        {
            SelectedLocator.Hide();
        }

        SelectedLocator = null;
        if (locatorDropdown.options.Count > 0)
        {
            string type = locatorTypeDropdown.options[locatorTypeDropdown.value].text;
            string name = locatorDropdown.options[locatorDropdown.value].text;
            SelectedLocator = _areaLocators.First(l => l.GetType().Name == type && l.name == name);
            SelectedLocator.Show();
        }
    }
}
