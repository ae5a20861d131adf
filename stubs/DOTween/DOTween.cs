// Stand-in for DOTween (tweening): the DOTween manager (active tweens advanced each engine frame), DOVirtual and the callback delegates.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Frame += Update;
            Engine.Resetting += Clear;
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float>(null, getter, setter, endValue, duration, ValuePlugins.Float);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new TweenerCore<Vector3>(null, getter, setter, endValue, duration, ValuePlugins.V3);

        internal static void Register(Tween t) => tweens.Add(t);
        internal static void Unregister(Tween t) => tweens.Remove(t);

        internal static void Remove(Tween t)
        {
            t.active = false;
            tweens.Remove(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        internal static int CompleteTarget(object target)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && !t.isComplete && ReferenceEquals(t.target, target)) { t.Complete(); n++; }
            return n;
        }

        // Advances every playing root tween by the frame's delta time; completed tweens are killed (autoKill).
        static void Update()
        {
            if (tweens.Count == 0) return;
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                try
                {
                    if (t.TargetGone) { Remove(t); continue; }
                    t.Goto(t.elapsed + dt);
                    if (t.isComplete) Remove(t);
                }
                catch (Exception e)
                {
                    // Safe mode: a failing tween is killed and reported, the others go on.
                    Remove(t);
                    Debug.LogException(e);
                }
            }
        }

        static void Clear()
        {
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
        }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// This DelayedCall takes no ignoreTimeScale argument, and its sequence advances by
        /// Time.deltaTime, so time scale slows or speeds the delay; DOTween's delayed calls ignore
        /// time scale by default.
        /// </summary>
        public static Sequence DelayedCall(float delay, TweenCallback callback) => DOTween.Sequence().AppendInterval(delay).OnComplete(callback);

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return new TweenerCore<float>(null, () => value, v => { value = v; onVirtualUpdate?.Invoke(v); }, to, duration, ValuePlugins.Float);
        }
    }
}
