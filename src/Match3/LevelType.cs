namespace Match3
{
    /// <summary>
    /// The level lists: the game's own levels and the test levels.
    /// </summary>
    public enum LevelType
    {
        Master,
        Test
    }
}
