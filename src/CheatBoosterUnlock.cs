/*
 * Cheat that unlocks five boosters through UnlockManager, passing each BoosterType as an int id;
 * Prepare registers no arguments.
 */
using com.calnero.managers.cheatManager;
using Match3;
using Zenject;

public class CheatBoosterUnlock : BaseCheat {

    [Inject] private UnlockManager unlockManager;

    public override void Prepare() {

    }

    public override void ApplyCheat() {
        // The enum values are cast to int for Unlock; the unlock type is Booster for each of them.
        unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.Hammer);
        unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.DoublePlanes);
        unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.RainbowHammer);
        unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.BombAndFirework);
        unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.Rainbow);
    }
}
