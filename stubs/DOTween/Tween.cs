// Stand-in for DOTween (tweening): the Tween base class (timing, easing, completion) and Tweener.
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object target;
        public TweenCallback onComplete;
        internal Ease easeType = Ease.OutQuad;
        internal bool isRelative, isSpeedBased;
        internal float duration, elapsed;
        internal bool active = true, isPlaying = true, started, isComplete;
        internal Sequence sequenceParent;

        protected Tween() { DOTween.Register(this); }

        internal abstract void Startup();
        internal abstract void Render(float time);

        // Eased progress 0..1 (may overshoot) at a time within the tween.
        internal float Progress(float time) => duration <= 0 ? 1 : EaseCurves.Evaluate(easeType, time / duration);

        // DOTween's safe mode: a tween on a destroyed Unity object stops silently.
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        // Starts the tween if needed (capturing start values), moves it to a time and fires OnComplete once at the end.
        internal void Goto(float time)
        {
            if (!started) { started = true; Startup(); }
            if (time > duration) time = duration;
            elapsed = time;
            Render(time);
            if (active && time >= duration && !isComplete)
            {
                isComplete = true;
                onComplete?.Invoke();
            }
        }
    }

    public abstract class Tweener : Tween
    {
    }
}
