// Stand-in for Unity's engine (UnityEngine): an operation finished at the end of a frame.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }
        public float progress => isDone ? 1f : 0f;

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }

        internal void Complete()
        {
            isDone = true;
            var c = _completed;
            _completed = null;
            c?.Invoke(this);
        }
    }
}
