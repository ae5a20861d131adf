using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An item as ItemInteractionManager sees it: its visuals' colliders and what to do as the finger
/// presses, holds and lets go of it.
/// </summary>
public class InteractionItemRegister
{
    public MapItemVisualController mainController;
    public ItemVisualBase lastActiveVisual;

    public Action<ItemVisualBase> OnPressedDown;
    public Action<ItemVisualBase> OnPressed;
    public Action<ItemVisualBase> OnHoldStart;
    public Action<ItemVisualBase> OnHold;
    public Action<ItemVisualBase> OnHoldEnd;
    public Action<ItemVisualBase> OnHoldAborted;
    public Action<ItemVisualBase> OnFocusLost;

    private readonly List<ItemVisualBase> _visuals;

    public InteractionItemRegister(MapItemVisualController controller, List<ItemVisualBase> visuals)
    {
        mainController = controller;
        _visuals = visuals;
    }

    /// <summary>
    /// The shown visual that owns the collider, or null.
    /// </summary>
    public ItemVisualBase GetVisualByCollider(Collider collider)
    {
        return _visuals.FirstOrDefault(v => v.gameObject.activeInHierarchy && v.VisualColliders.Contains(collider));
    }
}
