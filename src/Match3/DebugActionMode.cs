namespace Match3
{
    /// <summary>
    /// What a tap on the board does in the debug panel's mode; Normal plays the level.
    /// </summary>
    public enum DebugActionMode
    {
        Normal
    }
}
