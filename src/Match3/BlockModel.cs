using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// A block lying over several squares, from its main square; it takes as many hits as it holds
    /// items, from explosions and from matches next to it.
    /// </summary>
    public class BlockModel
    {
        public BlockType type;
        public SquarePosition mainPosition;
        public List<SquarePosition> templatePositions = new List<SquarePosition>();
        public int durability;
        public bool affectedByExplosion = true;
        public bool affectedByNeighbors = true;
    }
}
