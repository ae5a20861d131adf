using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// A part of a board taller or wider than the screen, played one after another.
    /// </summary>
    [Serializable]
    public class BoardAreaData
    {
        public int index;
        public int startX;
        public int startY;
        public int endX;
        public int endY;
        public bool isSeparated;
    }
}
