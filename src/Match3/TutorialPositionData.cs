using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// A square or screen point a tutorial points at.
    /// </summary>
    [Serializable]
    public class TutorialPositionData
    {
        public int x;
        public int y;
    }
}
