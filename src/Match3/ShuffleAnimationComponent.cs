/*
 * Animation-complete component that also keeps one animation-trigger callback, which
 * OnAnimationTrigger runs when one is set.
 */
using UnityEngine;
using System;

namespace Match3
{
    public class ShuffleAnimationComponent : AnimationCompleteComponent
    {
        private Action animationTriggerEvent;

        /// <summary>
        /// Only the base events are cleared here; the trigger callback stays registered until it is
        /// replaced.
        /// </summary>
        public override void ClearEvents()
        {
            base.ClearEvents();
        }

        public void RegisterAnimationTriggerEvent(Action animationTriggerEvent)
        {
            this.animationTriggerEvent = animationTriggerEvent;
        }

        public void OnAnimationTrigger()
        {
            if (animationTriggerEvent != null)
            {
                animationTriggerEvent.Invoke();
            }
        }

    }
}
