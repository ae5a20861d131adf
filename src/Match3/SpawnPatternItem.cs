using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// One step of a spawn pattern: the drop or the obstacle it brings.
    /// </summary>
    [Serializable]
    public class SpawnPatternItem
    {
        public DropType dropType;
        public ObstacleType obstacleType;
    }
}
