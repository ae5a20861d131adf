using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// An obstacle a level places on a square.
    /// </summary>
    [Serializable]
    public class ObstacleData
    {
        public ObstacleType obstacleType;
        
        public ObstacleData()
        {
        }

        public ObstacleData(ObstacleType obstacleType)
        {
            this.obstacleType = obstacleType;
        }
    }
}
