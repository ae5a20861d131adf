namespace Match3
{
    /// <summary>
    /// Whether the piece of a square may move one step in a direction.
    /// </summary>
    public interface IMovabiltyChecker
    {
        bool CanMoveTo(SquareModel from, SquarePosition direction);
    }
}
