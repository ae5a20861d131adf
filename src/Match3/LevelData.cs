/*
 * Serializable description of one level: board size, drop set, move limit and limit rules, plus
 * lists of squares, gnomes, blocks, portals, tutorials, targets and board areas. Each list starts
 * empty rather than null.
 */
using System.Collections.Generic;

namespace Match3
{
    [System.Serializable]
    public class LevelData
    {
        public int width;
        public int height;
        public DropSet dropSet;
        public int moveLimit;

        public LimitData limitData;

        public List<TargetData> targets = new List<TargetData>();
        public List<SquareData> squares = new List<SquareData>();
        public List<GnomeData> gnomes = new List<GnomeData>();
        public List<BlockData> blocks = new List<BlockData>();
        public List<PortalData> portals = new List<PortalData>();
        public List<TutorialData> tutorials = new List<TutorialData>();
        public List<BoardAreaData> boardAreas = new List<BoardAreaData>();
    }
}
