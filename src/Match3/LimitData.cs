/*
 * Serializable per-type generation limits for drops and obstacles, each with a board limit, a
 * level limit and an immediate probability.
 */
using System.Collections.Generic;

namespace Match3
{
    [System.Serializable]
    public class LimitData
    {
        public List<DropLimitItemData> dropLimits = new List<DropLimitItemData>();
        public List<ObstacleLimitItemData> obstacleLimits = new List<ObstacleLimitItemData>();
    }

    [System.Serializable]
    public class DropLimitItemData
    {
        public DropType dropType;
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;

        /// <summary>
        /// An entry is default when all three values are zero. Clear returns an entry to that state
        /// and keeps its type.
        /// </summary>
        public bool IsDefault()
        {
            return boardLimit == 0 && levelLimit == 0 && immediateProbability == 0;
        }

        public void Clear()
        {
            boardLimit = 0;
            levelLimit = 0;
            immediateProbability = 0;
        }
    }

    [System.Serializable]
    public class ObstacleLimitItemData
    {
        public ObstacleType obstacleType;
        public int boardLimit;
        public int levelLimit;
        public int immediateProbability;

        /// <summary>
        /// Same rule as the drop entry: all three values zero means default.
        /// </summary>
        public bool IsDefault()
        {
            return boardLimit == 0 && levelLimit == 0 && immediateProbability == 0;
        }

        public void Clear()
        {
            boardLimit = 0;
            levelLimit = 0;
            immediateProbability = 0;
        }
    }
}
