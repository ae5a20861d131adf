namespace Match3
{
    /// <summary>
    /// How one match-3 round of this session ended.
    /// </summary>
    public class Match3Result
    {
        public int sessionIndex;
        public bool isWin;
        public int remainingMoves;
        public int moveLimit;
    }
}
