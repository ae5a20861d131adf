using System;

namespace Match3
{
    /// <summary>
    /// The agent while none plays: it does nothing.
    /// </summary>
    public class NullAgent : IAutoPlayAgent
    {
        public void StartPlay(Action onFinish)
        {
        }

        public void Terminate()
        {
        }
    }
}
