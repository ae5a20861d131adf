using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;

/// <summary>
/// An item's skins: the visuals under it, one shown at a time; the item's id ties them to the
/// player's skin choice.
/// </summary>
public class MapItemSkinController : MonoBehaviour
{
    public int ItemId;

    public int CurrentSkin { get; private set; } = -1;

    public List<ItemVisualBase> Skins
    {
        get { return GetComponentsInChildren<ItemVisualBase>(true).ToList(); }
    }

    /// <summary>
    /// Shows the skin at index and hides the others; with a transition the old skin disappears before
    /// the new one appears.
    /// </summary>
    public IPromise SetSkin(int index, bool instant)
    {
        List<ItemVisualBase> skins = Skins;
        ItemVisualBase next = skins[index];
        List<ItemVisualBase> shown = skins.Where(s => s != next && s.gameObject.activeSelf).ToList();
        CurrentSkin = index;
        if (instant || shown.Count == 0 && next.gameObject.activeSelf)
        {
            shown.ForEach(s => s.gameObject.SetActive(false));
            next.gameObject.SetActive(true);
            return Promise.Resolved();
        }

        return Promise.All(shown.Select(s => s.SetVisualState(MapItemVisualStates.Hidden, false)))
            .Then(() => next.SetVisualState(MapItemVisualStates.Visible, false));
    }
}
