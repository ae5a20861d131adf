namespace Match3
{
    /// <summary>
    /// Finds the piece that comes to fill an empty square.
    /// </summary>
    public interface IMovableSearcher
    {
        SquareModel FindMovableFor(SquarePosition startPosition);
        SquareModel FindSideFallMovableFor(SquarePosition startPosition);
        SquareModel FindUpperMovableOnly(SquarePosition startPosition);
    }
}
