/// <summary>
/// Kinds of things the player unlocks; each is unlocked by id.
/// </summary>
public enum UnlockType
{
    Booster = 1
}
