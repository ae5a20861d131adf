using System.Collections.Generic;
using System.Linq;
using com.calnero.puzzlecafe;
using RSG;
using UnityEngine;
using Zenject;

/// <summary>
/// The visual side of a map item: its skins, the locator groups of the shown skin, the visual
/// commands of cutscenes, and the item's answers to touches. A tap plays the press animation, a hold
/// highlights the item and, on a skinned item, opens the skin choice when the finger is lifted.
/// </summary>
public class MapItemVisualController : MonoBehaviour
{
    [Inject] private SkinSelectionUIHelper _skinSelectionUIHelper;
    [Inject] private SkinInfoManager _skinInfoManager;

    public MapItemSkinController SkinController
    {
        get { return GetComponent<MapItemSkinController>(); }
    }

    public List<MapLocatorGroupComponent> GetActiveLocatorGroups()
    {
        return GetComponentsInChildren<MapLocatorGroupComponent>().ToList();
    }

    public MapLocatorGroupComponent GetLastActiveGroupComponent(ItemVisualBase visual)
    {
        return visual != null ? visual.LocatorGroup : null;
    }

    public IPromise ExecuteVisualCommand(SetItemVisualState command, Dictionary<string, string> parameters)
    {
        switch (command.data.commandType)
        {
            case VisualCommandTypes.SetSkin:
                return SkinController.SetSkin(int.Parse(parameters["index"]), command.executeInstantly);
            default:
                return Promise.Resolved();
        }
    }

    /// <summary>
    /// Registers the item with the interaction manager; the press animation plays only on items that
    /// may animate.
    /// </summary>
    public void RegisterInteraction(ItemInteractionManager manager)
    {
        string itemName = GetComponentInParent<MapItem>().name;
        if (!ItemInteractionVisualHelper.IsInteractable(itemName))
        {
            return;
        }

        InteractionItemRegister register = new InteractionItemRegister(this, SkinController.Skins);
        if (ItemInteractionVisualHelper.IsAnimatable(itemName))
        {
            register.OnPressed = ItemInteractionVisualHelper.OnPress;
        }
        register.OnHoldStart = visual => visual.EnterSelectionMode();
        register.OnHoldAborted = visual => visual.ExitSelectionMode();
        register.OnHoldEnd = visual =>
        {
            register.lastActiveVisual.ExitSelectionMode();
            if (visual != null && _skinInfoManager.IsItemSkinned(SkinController.ItemId))
            {
                _skinSelectionUIHelper.StartSkinSelection(SkinController);
            }
        };
        manager.Register(register);
    }
}
