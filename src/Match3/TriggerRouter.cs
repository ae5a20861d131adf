namespace Match3
{
    /// <summary>
    /// Sends a hit on a square to what lies there: a block over it, else the square's top obstacle
    /// layer (the container's obstacle, or the ice under the drop).
    /// </summary>
    public static class TriggerRouter
    {
        private static readonly SquarePosition[] Sides = { SquarePosition.Up, SquarePosition.Down, SquarePosition.Left, SquarePosition.Right };

        /// <summary>
        /// Runs on locked squares too. A power-up's hit reaches a block as an explosion; each hit
        /// a block takes gives one item toward its target.
        /// </summary>
        public static void Trigger(SquarePosition position, TriggerSource source)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            if (!BoardManager.Instance.ValidatePosition(position) || square == null || square.type == SquareType.None)
            {
                return;
            }

            BlockModel block = BlockManager.Instance.GetBlock(position);
            if (block != null)
            {
                TriggerSource blockSource = source == TriggerSource.PowerUp ? TriggerSource.Explosion : source;
                if (BlockManager.Instance.DecreaseBlockDurability(position, blockSource) && BlockManager.Instance.IsTarget(block.type))
                {
                    TargetManager.Instance.AddToTarget(BlockManager.Instance.GetTargetTypeForBlock(block.type), 1);
                }
                return;
            }

            ObstacleManager.Instance.DecreaseObstacleDurability(position, source);
        }

        /// <summary>
        /// Hits the four squares beside the position. A wall in between takes a neighbour's hit in
        /// their place; squares locked by a match or a blast in progress are left to it.
        /// </summary>
        public static void TriggerAround(SquarePosition position, TriggerSource source)
        {
            foreach (SquarePosition side in Sides)
            {
                SquarePosition neighbour = position + side;
                if (WallManager.Instance.IsWallBlockingBetween(position, neighbour))
                {
                    if (source == TriggerSource.Neighbor)
                    {
                        WallManager.Instance.DecreaseWallBetween(position, neighbour);
                    }
                }
                else if (!BoardManager.Instance.IsLocked(neighbour))
                {
                    Trigger(neighbour, source);
                }
            }
        }
    }
}
