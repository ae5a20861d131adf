using System.Collections.Generic;
using RSG;
using UnityEngine;

/// <summary>
/// An item's look made of sprites; it appears and disappears through SpriteItemVisualAnimationHelper.
/// </summary>
public class SpriteItemVisual : ItemVisualBase
{
    public List<SpriteRenderer> SpriteRenderers = new List<SpriteRenderer>();

    private bool _pressAnimating;

    public override IPromise SetVisualState(MapItemVisualStates visualState, bool instant)
    {
        if (visualState == MapItemVisualStates.Visible)
        {
            gameObject.SetActive(true);
            return instant ? Promise.Resolved() : Appear(0f);
        }

        if (instant)
        {
            gameObject.SetActive(false);
            return Promise.Resolved();
        }

        return Disappear(0f).Then(() => gameObject.SetActive(false));
    }

    /// <summary>
    /// The index delays the animation by that many seconds, so items shown together appear one by one.
    /// </summary>
    public override IPromise Appear(float index)
    {
        SpriteItemVisualAnimationHelper helper = gameObject.AddComponent<SpriteItemVisualAnimationHelper>();
        return helper.WaitFor(index).Then(() => helper.Appear());
    }

    public override IPromise Disappear(float index)
    {
        SpriteItemVisualAnimationHelper helper = gameObject.AddComponent<SpriteItemVisualAnimationHelper>();
        return helper.WaitFor(index).Then(() => helper.Disappear());
    }

    /// <summary>
    /// Refuses a press animation while one is still playing.
    /// </summary>
    public override bool OnAnimationPrepare()
    {
        if (_pressAnimating)
        {
            return true;
        }

        _pressAnimating = true;
        return false;
    }

    public override void OnAnimationComplete()
    {
        _pressAnimating = false;
    }

    public override void EnterSelectionMode()
    {
        ItemInteractionVisualHelper.EnterSkinSelectionMode(this);
    }

    public override void ExitSelectionMode()
    {
        ItemInteractionVisualHelper.ExitSkinSelectionMode(this);
    }

    /// <summary>
    /// Fills what the prefab leaves empty from the visual itself and keeps its placed position.
    /// </summary>
    public override void PreProcess()
    {
        if (InteractionGameObject == null)
        {
            InteractionGameObject = gameObject;
        }

        if (VisualColliders == null || VisualColliders.Count == 0)
        {
            VisualColliders = new List<Collider>(GetComponentsInChildren<Collider>(true));
        }

        if (LocatorGroup == null)
        {
            LocatorGroup = GetComponentInChildren<MapLocatorGroupComponent>(true);
        }

        if (SpriteRenderers.Count == 0)
        {
            SpriteRenderers.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
        }

        OriginalPosition = InteractionGameObject.transform.position;
    }
}
