namespace Match3
{
    /// <summary>
    /// A part of the board shown at one time, from its start square to its end square.
    /// </summary>
    public class BoardAreaModel
    {
        public int index;
        public SquarePosition startPosition;
        public SquarePosition endPosition;
        public bool isSeparated;
    }
}
