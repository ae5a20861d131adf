/*
 * Inventory rules for score values such as coins, gems and lives. IsValid rejects a change that
 * would go below zero, Clamp bounds only Life, and GetDiffType maps each score subtype to its diff
 * element. The extension reads a score with the ScoreType enum.
 */
using UnityEngine;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;

internal class ScoreInventoryHandler : IInventoryHandler {

    public ExchangeType Type {
        get { return ExchangeType.Score; }
    }
    
    public bool IsValid(int amount, ExchangeData exchange, int reasonId, int reasonItemId) {
        if (amount + exchange.Value < 0) {
            return false;
        }

        return true;
    }

    public int Clamp(int amount, ExchangeData exchange, int reasonId, int reasonItemId) {
        int result = 0;
        switch ((ScoreType) exchange.SubType) {
            case ScoreType.Life:
                // Life is capped at 5, the same value as LifeManager.MaxLife; 4 lives plus 3 gives
                // 5, and 1 minus 3 gives 0.
                result = Mathf.Clamp(amount + exchange.Value, 0, 5);
                break;
            default:
                result = amount + exchange.Value;
                break;
        }

        return result;
    }

    public int GetDiffType(int subType) {
        switch (subType) {
            case (int) ScoreType.Coin:
                return (int) DiffChosenElement.Coin;
            case (int) ScoreType.Gem:
                return (int) DiffChosenElement.Gem;
            case (int) ScoreType.Life:
                return (int) DiffChosenElement.Life;
            default:
                // Subtypes other than Coin, Gem and Life map to None.
                return (int) DiffChosenElement.None;
        }
    }

    public void OnProcessed(int amount, ExchangeData exchange, int reasonId, int reasonItemId) {
        Debug.Log("OnProcessed Score : subType : " + exchange.SubType + " value : " + amount);
    }
}

public static class InventoryManagerScoreExtension {

    public static int GetValue(this InventoryManager im, ExchangeType type, ScoreType subType) {
        return im.GetValue(type, (int) subType);
    }
}
