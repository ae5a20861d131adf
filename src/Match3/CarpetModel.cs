namespace Match3
{
    /// <summary>
    /// The carpet laid on a square.
    /// </summary>
    public class CarpetModel
    {
        public SquarePosition position;
        public ObstacleType type;

        public CarpetModel(SquarePosition position, ObstacleType type)
        {
            this.position = position;
            this.type = type;
        }
    }
}
