using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// One square of a level's data: its kind, its drop, its obstacles, and whether pieces spawn on it or leave the board through it.
    /// </summary>
    [Serializable]
    public class SquareData
    {
        public int x;
        public int y;
        public SquareType squareType;
        public DropData drop;
        public List<ObstacleData> obstacles = new List<ObstacleData>();
        public bool spawn;
        public SpawnPatternData spawnPattern;
        public bool exitPoint;
        
        public SquareData()
        {
        }

        public SquareData(int x, int y, SquareType squareType)
        {
            this.x = x;
            this.y = y;
            this.squareType = squareType;
        }
    }
}
