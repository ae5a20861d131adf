/*
 * Loads the menu asset, then waits for the player's data store before reporting ready. A dish
 * counts as unlocked when the menu marks it so or when its id sits in the stored unlock list.
 * Unlock appends an id to that list at most once and syncs it, and the random sprite pick draws
 * only among dishes that pass that test.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

/// <summary>
/// The café's menu and the dishes the player has unlocked, kept with the player's data; customers are
/// served unlocked dishes.
/// </summary>
public class FoodManager : BaseManager<FoodManager>
{
    private const string CollectionPath = "Foods";
    private const string SpriteFolder = "Foods/";
    private const string DataKey = "Foods";

    [Inject] private DataManager _dataManager;

    private FoodCollection _collection;

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<FoodCollection>(CollectionPath, collection => { _collection = collection; });
        yield return new WaitWhile(IsWaitingAnyAsset);
        yield return new WaitUntil(_dataManager.IsReady);
        SetManagerReady();
    }

    public List<FoodData> GetFoods()
    {
        return _collection.foods;
    }

    public bool IsUnlocked(int foodId)
    {
        FoodData food = _collection.foods.Find(f => f.id == foodId);
        // An id missing from the menu is never unlocked, even when the stored list holds it.
        return food != null && (food.unlocked || _dataManager.GetFluxData<FoodUnlockData>(DataKey).Unlocked.Contains(foodId));
    }

    public void Unlock(int foodId)
    {
        FoodUnlockData data = _dataManager.GetFluxData<FoodUnlockData>(DataKey);
        if (!data.Unlocked.Contains(foodId))
        {
            data.Unlocked.Add(foodId);
            _dataManager.SyncFluxData(DataKey, data, false);
        }
    }

    public Sprite GetRandomUnlockedFoodSprite()
    {
        // With no unlocked dish, GetRandomElement returns null, so no sprite is loaded and null
        // comes back.
        FoodData food = _collection.foods.FindAll(f => IsUnlocked(f.id)).GetRandomElement();
        return food != null ? Resources.Load<Sprite>(SpriteFolder + food.spriteName) : null;
    }
}
