// Stand-in for DOTween (tweening): the value tweener (getter/setter, from start to end value) and its value plugins.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public sealed class TweenerCore<T> : Tweener
    {
        public T startValue, endValue;
        internal bool snapping;
        internal Func<T, T, T> resolveEnd; // computes the real end value from (start, end) at startup
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly ValuePlugin<T> plugin;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValuePlugin<T> plugin)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.plugin = plugin;
        }

        internal override void Startup()
        {
            startValue = getter();
            if (isRelative) endValue = plugin.Add(startValue, endValue);
            if (resolveEnd != null) endValue = resolveEnd(startValue, endValue);
            // Speed based: the duration given was units per second.
            if (isSpeedBased) duration = duration > 0 ? plugin.Distance(startValue, endValue) / duration : 0;
        }

        internal override void Render(float time) => setter(plugin.Lerp(startValue, endValue, Progress(time), snapping));
    }

    internal sealed class ValuePlugin<T>
    {
        public Func<T, T, float, bool, T> Lerp; // unclamped, with snapping to whole numbers
        public Func<T, T, float> Distance;
        public Func<T, T, T> Add;
    }

    internal static class ValuePlugins
    {
        static float Snap(float v, bool snap) => snap ? MathF.Round(v) : v;

        public static readonly ValuePlugin<float> Float = new ValuePlugin<float>
        {
            Lerp = (a, b, t, s) => Snap(a + (b - a) * t, s),
            Distance = (a, b) => Math.Abs(b - a),
            Add = (a, b) => a + b
        };

        public static readonly ValuePlugin<Vector2> V2 = new ValuePlugin<Vector2>
        {
            Lerp = (a, b, t, s) => new Vector2(Snap(a.x + (b.x - a.x) * t, s), Snap(a.y + (b.y - a.y) * t, s)),
            Distance = (a, b) => MathF.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y)),
            Add = (a, b) => new Vector2(a.x + b.x, a.y + b.y)
        };

        public static readonly ValuePlugin<Vector3> V3 = new ValuePlugin<Vector3>
        {
            Lerp = (a, b, t, s) => new Vector3(Snap(a.x + (b.x - a.x) * t, s), Snap(a.y + (b.y - a.y) * t, s), Snap(a.z + (b.z - a.z) * t, s)),
            Distance = (a, b) => (b - a).magnitude,
            Add = (a, b) => a + b
        };

        public static readonly ValuePlugin<Color> Col = new ValuePlugin<Color>
        {
            Lerp = (a, b, t, s) => a + (b - a) * t,
            Distance = (a, b) => { var d = b - a; return MathF.Sqrt(d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a); },
            Add = (a, b) => a + b
        };
    }
}
