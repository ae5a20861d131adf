using System;

namespace Match3
{
    /// <summary>
    /// A container's animation events: the piece starting to fall ("OnStartFall") and the animation's
    /// end.
    /// </summary>
    public class ContainerAnimationComponent : AnimationCompleteComponent
    {
        private Action startFallEvent;

        public void RegisterStartFallEvent(Action startFallEvent)
        {
            this.startFallEvent = startFallEvent;
        }

        public override void ClearEvents()
        {
            base.ClearEvents();
            startFallEvent = null;
        }

        public void OnStartFall()
        {
            if (startFallEvent != null)
            {
                startFallEvent();
            }
        }
    }
}
