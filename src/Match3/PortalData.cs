using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// A portal: pieces falling into the in square come out of the out square.
    /// </summary>
    [Serializable]
    public class PortalData
    {
        public int inX;
        public int inY;
        public int outX;
        public int outY;
    }
}
