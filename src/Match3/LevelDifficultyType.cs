namespace Match3
{
    /// <summary>
    /// How hard a level is meant to be.
    /// </summary>
    public enum LevelDifficultyType
    {
        NormalLevel,
        HardLevel,
        SuperHardLevel
    }
}
