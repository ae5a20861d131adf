using System;

namespace Match3
{
    /// <summary>
    /// The test groups players are split into; a level variant lists the groups it is played by.
    /// </summary>
    [Flags]
    public enum TestGroup
    {
        None = 0,
        A = 1,
        B = 2,
        C = 4,
        D = 8,
        ABCD = A | B | C | D
    }
}
