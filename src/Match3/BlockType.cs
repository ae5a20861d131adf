namespace Match3
{
    /// <summary>
    /// The kinds of blocks that sit over several squares.
    /// </summary>
    public enum BlockType
    {
        None,
        BlockSquare
    }
}
