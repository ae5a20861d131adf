/*
 * Runtime limits and counters for drops and obstacles. It holds per-type limit items, how many of
 * each type are on the board, and how many have appeared over the level. The BoardArea
 * dictionaries keep board counts split by an int key, with one inner dictionary per key.
 */
using System.Collections.Generic;

namespace Match3
{
    public class LimitModel
    {
        public Dictionary<DropType, LimitItem> dropLimits = new Dictionary<DropType, LimitItem>();
        public Dictionary<ObstacleType, LimitItem> obstacleLimits = new Dictionary<ObstacleType, LimitItem>();
        public Dictionary<DropType, int> dropBoardCounts = new Dictionary<DropType, int>();
        public Dictionary<ObstacleType, int> obstacleBoardCounts = new Dictionary<ObstacleType, int>();
        public Dictionary<DropType, int> dropLevelCounts = new Dictionary<DropType, int>();
        public Dictionary<ObstacleType, int> obstacleLevelCounts = new Dictionary<ObstacleType, int>();
        public Dictionary<int, Dictionary<DropType, int>> dropBoardAreaCounts = new Dictionary<int, Dictionary<DropType, int>>();
        public Dictionary<int, Dictionary<ObstacleType, int>> obstacleBoardAreaCounts = new Dictionary<int, Dictionary<ObstacleType, int>>();
    }

    /// <summary>
    /// Runtime copy of one limit entry's three values.
    /// </summary>
    public class LimitItem
    {
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;
    }
}
