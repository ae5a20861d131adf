/// <summary>
/// Gives the inventory the player's level for its logs.
/// </summary>
public class LevelGetter
{
    public int GetLevel()
    {
        // The level keeper may not exist yet during boot.
        return MockScoreManager.Instance != null ? MockScoreManager.Instance.GetLevel() : 0;
    }
}
