namespace Match3
{
    /// <summary>
    /// Finds where a piece falls to.
    /// </summary>
    public interface IFallableSearcher
    {
        SquareModel FindFallableFor(SquareModel square);
        void SetMovableSearcher(IMovableSearcher movableSearcher);
    }
}
