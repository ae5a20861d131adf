// Stand-in for DOTween (tweening): settings (SetEase, OnComplete, SetRelative, SetSpeedBased), sequence building and control (Play, Pause, Kill, Complete).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.easeType = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.started) t.isRelative = isRelative;
            return t;
        }

        // The duration becomes units per second; the real duration is computed from the distance when the tween starts.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && !t.started && !(t is Sequence)) t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) => s.Insert(s.duration, t);
        public static Sequence Join(this Sequence s, Tween t) => s.Insert(s.LastInsert, t);
        public static Sequence AppendInterval(this Sequence s, float interval) => s.AddInterval(interval);

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = false;
            return t;
        }

        // Nested tweens are controlled by their sequence and cannot be killed or completed on their own.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            if (complete && !t.isComplete) t.Goto(float.PositiveInfinity);
            DOTween.Remove(t);
        }

        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null) return;
            if (!t.isComplete) t.Goto(float.PositiveInfinity);
            DOTween.Remove(t);
        }
    }
}
