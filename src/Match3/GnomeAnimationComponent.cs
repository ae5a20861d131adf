/*
 * Animation-complete component that also stores one start-tween callback. OnStartTween invokes it
 * and ClearEvents drops it.
 */
using UnityEngine;
using System;

namespace Match3
{
    public class GnomeAnimationComponent : AnimationCompleteComponent
    {
        private Action startTweenEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();

            startTweenEvent = null;
        }

        public void RegisterStartTweenEvent(Action startTweenEvent)
        {
            this.startTweenEvent = startTweenEvent;
        }

        /// <summary>
        /// A callback must be registered before this runs.
        /// </summary>
        public void OnStartTween()
        {
            startTweenEvent.Invoke();
        }
    }
}
