namespace Match3
{
    /// <summary>
    /// Where the level stands: not started, being played, won (the remaining moves are being paid
    /// out), or lost.
    /// </summary>
    public enum BoardState
    {
        None,
        Play,
        Complete,
        Fail
    }
}
