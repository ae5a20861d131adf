namespace Match3
{
    /// <summary>
    /// A wall on one side of a square, between it and its neighbour there; it breaks after its hits.
    /// </summary>
    public class WallModel
    {
        public SquarePosition position;
        public SquarePosition neighbour;
        public ObstacleType type;
        public int durability;

        public WallModel(SquarePosition position, SquarePosition neighbour, ObstacleType type, int durability)
        {
            this.position = position;
            this.neighbour = neighbour;
            this.type = type;
            this.durability = durability;
        }

        public bool IsBetween(SquarePosition a, SquarePosition b)
        {
            return position == a && neighbour == b || position == b && neighbour == a;
        }
    }
}
