namespace Match3
{
    /// <summary>
    /// Whether a piece may fall from one square into another.
    /// </summary>
    public interface IFallabilityChecker
    {
        bool IsFallable(SquareModel from, SquareModel target);
    }
}
