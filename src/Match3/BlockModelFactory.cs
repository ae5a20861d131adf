namespace Match3
{
    /// <summary>
    /// Makes a block's model: a square block covers its main square, the one right of it and the two
    /// below them.
    /// </summary>
    public static class BlockModelFactory
    {
        public static BlockModel Create(BlockType blockType, SquarePosition position, int itemAmount)
        {
            BlockModel block = new BlockModel { type = blockType, mainPosition = position, durability = itemAmount };
            if (blockType == BlockType.BlockSquare)
            {
                block.templatePositions.Add(position);
                block.templatePositions.Add(position + SquarePosition.Right);
                block.templatePositions.Add(position + SquarePosition.Down);
                block.templatePositions.Add(position + SquarePosition.BottomRight);
            }
            return block;
        }
    }
}
