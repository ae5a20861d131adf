namespace Match3
{
    /// <summary>
    /// A square of the board: its kind, where it is, the container of what lies on it, and whether
    /// pieces spawn on it (by its pattern) or leave the board through it.
    /// </summary>
    public class SquareModel
    {
        public SquareType type;
        public SquarePosition pos;
        public ContainerModel container;
        public bool isSpawnPoint;
        public bool isExitPoint;
        public SpawnPatternModel spawnPattern;

        public SquareModel(SquareType type, SquarePosition pos)
        {
            this.type = type;
            this.pos = pos;
        }

        public bool IsEmpty()
        {
            return container == null;
        }

        public bool HasDrop()
        {
            return container != null && container.HasDrop();
        }

        public bool HasObstacle()
        {
            return container != null && container.HasObstacle();
        }

        /// <summary>
        /// Something lies here that gravity may move.
        /// </summary>
        public bool CanMove()
        {
            return container != null && container.CanMoveObstacle();
        }

        /// <summary>
        /// Something lies here that the player may swap.
        /// </summary>
        public bool IsSwapable()
        {
            return type != SquareType.None && container != null && !container.blockSwap && container.IsSwapable();
        }

        public override string ToString()
        {
            return type + " " + pos;
        }
    }
}
