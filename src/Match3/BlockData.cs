using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// A block a level places with its top-left square, and how many hits it takes.
    /// </summary>
    [Serializable]
    public class BlockData
    {
        public int x;
        public int y;
        public BlockType blockType;
        public int itemAmount;
    }
}
