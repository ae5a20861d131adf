/*
 * Inventory rules for boosters: IsValid rejects any change that would leave a negative count,
 * Clamp adds the change to the current amount and bounds the result to 0..maxCount for the three
 * listed booster kinds, and GetDiffType reports every subtype as a booster. The extension reads a
 * booster count with the BoosterType enum instead of an int cast.
 */
using Match3;
using UnityEngine;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;

internal class BoosterInventoryHandler : IInventoryHandler {

    public ExchangeType Type {
        get { return ExchangeType.Booster; }
    }

    /// <summary>
    /// Upper bound for the three clamped boosters; 97 held plus 5 gives Mathf.Clamp(102, 0, 99) =
    /// 99.
    /// </summary>
    private int maxCount = 99;

    public bool IsValid(int amount, ExchangeData exchange, int reasonId, int reasonItemId) {
        if (amount + exchange.Value < 0) {
            return false;
        }

        return true;
    }

    public int Clamp(int amount, ExchangeData exchange, int reasonId, int reasonItemId) {
        int result = 0;
        switch ((BoosterType) exchange.SubType) {
            case BoosterType.BombAndFirework:
                result = Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            case BoosterType.DoublePlanes:
                result = Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            case BoosterType.Rainbow:
                result = Mathf.Clamp(amount + exchange.Value, 0, maxCount);
                break;
            // Any other booster kind gets the raw sum with no bounds.
            default:
                result = amount + exchange.Value;
                break;
        }

        return result;
    }

    public int GetDiffType(int subType) {
        return (int) DiffChosenElement.Booster;
    }

    public void OnProcessed(int amount, ExchangeData exchange, int reasonId, int reasonItemId) {
        Debug.Log("OnProcessed Booster : subType : " + exchange.SubType + " value : " + amount);
    }
}

public static class InventoryManagerBoosterExtension {

    public static int GetValue(this InventoryManager im, ExchangeType type, BoosterType subType) {
        return im.GetValue(type, (int) subType);
    }
}
