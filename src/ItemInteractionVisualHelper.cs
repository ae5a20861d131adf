/*
 * Static helpers for item interaction visuals. OnPress plays a brief squash and lift on an item's
 * interaction object unless the item declines. Two name checks decide whether an object counts as
 * interactable or animatable by excluding floors, walls, wallpaper, dirt, stairs and kitchen
 * floors. The skin selection methods have empty bodies.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public static class ItemInteractionVisualHelper
{
    public static void OnPress(ItemVisualBase item)
    {
        // If OnAnimationPrepare returns true, no tween runs. Otherwise OnAnimationComplete is
        // called after both joined sequences finish.
        if (item.OnAnimationPrepare())
        {
            return;
        }

        Sequence squash = DOTween.Sequence();
        
        squash.Append(item.InteractionGameObject.transform.DOScaleY(0.98f, 0.10f))
            .Append(item.InteractionGameObject.transform.DOScaleY(1f, 0.10f));

        Sequence lift = DOTween.Sequence();
        
        // The lift is measured from OriginalPosition rather than the current y, so the object
        // always settles back at its stored rest height.
        lift.Append(item.InteractionGameObject.transform.DOMoveY(item.OriginalPosition.y + 0.08f, 0.1f))
            .Append(item.InteractionGameObject.transform.DOMoveY(item.OriginalPosition.y, 0.1f));

        DOTween.Sequence().Join(squash).Join(lift).OnComplete(item.OnAnimationComplete);
    }

    public static void EnterSkinSelectionMode(ItemVisualBase item)
    {
        
    }

    public static void ExitSkinSelectionMode(ItemVisualBase item)
    {
        
    }

    public static bool IsInteractable(string name)
    {
        // && binds tighter than ||, so NewFloor names are excluded unless they contain
        // NewFloorLamp. For example, "NewFloorLamp_2" stays interactable.
        return !(
            name.Contains("RoomFloor")
            || name.Contains("NewFloor") && !name.Contains("NewFloorLamp")
            || name.Contains("Wallpaper")
            || name.Contains("WallRight")
            || name.Contains("WallLeft")
            || name.Contains("Dirt") 
            || name.Contains("Stair") || name.Contains("KitchenFloor")
            );
    }

    public static bool IsAnimatable(string name)
    {
        // Uses the same exclusion list as IsInteractable.
        return !(
            name.Contains("RoomFloor")
            || name.Contains("NewFloor") && !name.Contains("NewFloorLamp")
            || name.Contains("Wallpaper")
            || name.Contains("WallRight")
            || name.Contains("WallLeft")
            || name.Contains("Dirt") 
            || name.Contains("Stair") || name.Contains("KitchenFloor")
            );
    }
}
