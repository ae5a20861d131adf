using System;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Passes an animation's "OnAnimationComplete" event on to the callback registered for it.
    /// </summary>
    public class AnimationCompleteComponent : MonoBehaviour
    {
        private Action animationCompleteEvent;

        public void RegisterAnimationCompleteEvent(Action animationCompleteEvent)
        {
            this.animationCompleteEvent = animationCompleteEvent;
        }

        public virtual void ClearEvents()
        {
            animationCompleteEvent = null;
        }

        /// <summary>
        /// Called from an animation event; the callback is dropped before it runs.
        /// </summary>
        public void OnAnimationComplete()
        {
            Action complete = animationCompleteEvent;
            animationCompleteEvent = null;
            if (complete != null)
            {
                complete();
            }
        }
    }
}
