using com.calnero.managers.inventoryManager;

/// <summary>
/// What a social vendor connection works with: popups, the inventory and the game configuration.
/// </summary>
public class VendorHandler
{
    public readonly PopupManager PopupManager;
    public readonly InventoryManager InventoryManager;
    public readonly GameConfigurationManager GameConfigurationManager;

    public VendorHandler(PopupManager popupManager, InventoryManager inventoryManager,
        GameConfigurationManager gameConfigurationManager)
    {
        PopupManager = popupManager;
        InventoryManager = inventoryManager;
        GameConfigurationManager = gameConfigurationManager;
    }
}
