namespace Match3
{
    /// <summary>
    /// How a spawn point goes through its pattern: in order, or picking at random.
    /// </summary>
    public enum SpawnPatternType
    {
        Sequential,
        Random
    }
}
