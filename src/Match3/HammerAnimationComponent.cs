using System;

namespace Match3
{
    /// <summary>
    /// The hammer's animation events: touching the square, letting go, and the end; and how hard the
    /// camera shakes when it lands.
    /// </summary>
    public class HammerAnimationComponent : AnimationCompleteComponent
    {
        public float CameraShakeDuration = 0.2f;
        public float CameraShakeStrength = 0.3f;
        public int CameraShakeVibrato = 10;

        private Action triggerTouchEvent;
        private Action triggerReleaseEvent;

        public void RegisterTriggerTouchEvent(Action triggerTouchEvent)
        {
            this.triggerTouchEvent = triggerTouchEvent;
        }

        public void RegisterTriggerReleaseEvent(Action triggerReleaseEvent)
        {
            this.triggerReleaseEvent = triggerReleaseEvent;
        }

        public void OnTriggerTouch()
        {
            if (triggerTouchEvent != null)
            {
                triggerTouchEvent();
            }
        }

        public void OnTriggerRelease()
        {
            if (triggerReleaseEvent != null)
            {
                triggerReleaseEvent();
            }
        }
    }
}
