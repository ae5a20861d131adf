/*
 * Stores each unlock as a "type:id" string in the "Unlocks" record of the data manager, and
 * initializes only once that manager is ready.
 */
using System.Collections;
using com.calnero.managers;
using FluxCore.DataGenerator;
using Zenject;

/// <summary>
/// What the player has unlocked (boosters...), kept with the player's data.
/// </summary>
public class UnlockManager : BaseManager<UnlockManager>
{
    private const string DataKey = "Unlocks";

    [Inject] private DataManager _dataManager;

    protected override bool CanInitialize()
    {
        return _dataManager.IsReady();
    }

    public bool IsUnlocked(UnlockType type, int id)
    {
        return _dataManager.GetFluxData<UnlockData>(DataKey).Unlocked.Contains(type + ":" + id);
    }

    public void Unlock(UnlockType type, int id)
    {
        UnlockData data = _dataManager.GetFluxData<UnlockData>(DataKey);
        // Adding only when absent stores each entry once and skips the sync when nothing changed;
        // for example, Booster 3 is stored as "Booster:3".
        if (!data.Unlocked.Contains(type + ":" + id))
        {
            data.Unlocked.Add(type + ":" + id);
            _dataManager.SyncFluxData(DataKey, data, false);
        }
    }
}
