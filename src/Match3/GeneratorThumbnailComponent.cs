/*
 * Animation-complete component that also holds one start-fall callback. OnStartFall invokes it
 * when it is set, and ClearEvents drops it.
 */
using UnityEngine;
using System;

namespace Match3
{
    public class GeneratorThumbnailComponent : AnimationCompleteComponent
    {
        private Action startFallEvent;

        public override void ClearEvents()
        {
            base.ClearEvents();

            startFallEvent = null;
        }

        /// <summary>
        /// Replaces any earlier callback, so only one is kept.
        /// </summary>
        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public void OnStartFall()
        {
            if (startFallEvent != null)
            {
                startFallEvent.Invoke();
            }
        }
    }
}
