using System;

namespace Match3
{
    /// <summary>
    /// Plays a level by itself until it ends, then calls back; it can be stopped at any move.
    /// </summary>
    public interface IAutoPlayAgent
    {
        void StartPlay(Action onFinish);

        void Terminate();
    }
}
