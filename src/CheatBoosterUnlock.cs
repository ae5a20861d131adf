using com.calnero.managers.cheatManager;
using Zenject;

public class CheatBoosterUnlock : BaseCheat {

    [Inject] private UnlockManager unlockManager;

    public override void Prepare() {

    }

    /// <summary>
    /// Unlocks boosters 1 to 5 in the order given.
    /// </summary>
    public override void ApplyCheat() {
        unlockManager.Unlock(UnlockType.Booster, 4);
        unlockManager.Unlock(UnlockType.Booster, 3);
        unlockManager.Unlock(UnlockType.Booster, 5);
        unlockManager.Unlock(UnlockType.Booster, 1);
        unlockManager.Unlock(UnlockType.Booster, 2);
    }
}
