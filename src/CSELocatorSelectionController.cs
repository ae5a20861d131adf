using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Editor controller holding the area, locator type and locator dropdowns.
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
}
