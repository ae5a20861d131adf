using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// A level's target: what to collect and how many.
    /// </summary>
    [Serializable]
    public class TargetData
    {
        public TargetType type;
        public int goal;
        
        public TargetData()
        {
        }

        public TargetData(TargetType type, int goal)
        {
            this.type = type;
            this.goal = goal;
        }
    }
}
