using System.Linq;
using UnityEngine;

/// <summary>
/// The spots of one place on the map (a chair, a counter, a walking spot), held together by one
/// character; GroupType sorts the groups of an area's locators.
/// </summary>
public class MapLocatorGroupComponent : MonoBehaviour
{
    public LocatorTypeDefinitions.LocatorGroupTypes GroupType = LocatorTypeDefinitions.LocatorGroupTypes.None;

    private ReservableMapLocator[] Locators
    {
        get { return GetComponentsInChildren<ReservableMapLocator>(true); }
    }

    public ItemSitMapLocator GetSitLocator()
    {
        return GetComponentInChildren<ItemSitMapLocator>(true);
    }

    public ItemPreSitMapLocator GetPreSitLocator()
    {
        return GetComponentInChildren<ItemPreSitMapLocator>(true);
    }

    public bool HasSitLocator()
    {
        return GetSitLocator() != null;
    }

    public bool HasStandLocator()
    {
        return GetComponentInChildren<ItemStandMapLocator>(true) != null;
    }

    public bool HasWalkLocator()
    {
        return GetComponentInChildren<IdleWalkMapLocator>(true) != null;
    }

    /// <summary>
    /// Where a character walks to use the group: before the seat, at the stand spot, or the walking
    /// spot.
    /// </summary>
    public Transform GetMoveLocation()
    {
        ReservableMapLocator locator = (ReservableMapLocator) GetPreSitLocator()
                                       ?? (ReservableMapLocator) GetComponentInChildren<ItemStandMapLocator>(true)
                                       ?? GetComponentInChildren<IdleWalkMapLocator>(true);
        return locator != null ? locator.transform : transform;
    }

    public bool IsReserved()
    {
        return Locators.Any(l => l.IsReserved());
    }

    public void ReserveAll(CharacterControl character)
    {
        foreach (ReservableMapLocator locator in Locators)
        {
            locator.Reserve(character);
        }
    }

    public void RelaseAll(CharacterControl character)
    {
        foreach (ReservableMapLocator locator in Locators)
        {
            locator.Release(character);
        }
    }
}
