using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// The drop a level places on a square.
    /// </summary>
    [Serializable]
    public class DropData
    {
        public DropType dropType;
        
        public DropData()
        {
        }

        public DropData(DropType dropType)
        {
            this.dropType = dropType;
        }
    }
}
