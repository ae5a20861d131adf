namespace Match3
{
    /// <summary>
    /// What a square of the board is: off the board, a playing square (Ground is the test levels' name
    /// for it), or one pieces pass but do not stay in.
    /// </summary>
    public enum SquareType
    {
        None,
        Base,
        Empty,
        Hole,
        Void,
        Ground = Base
    }
}
