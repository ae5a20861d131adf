namespace Match3
{
    /// <summary>
    /// What a square of the board is: off the board, a playing square, or one pieces pass but do not stay in.
    /// </summary>
    public enum SquareType
    {
        None,
        Base,
        Empty,
        Ground,
        Hole,
        Void
    }
}
