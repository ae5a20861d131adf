// Stand-in for DOTween (tweening): the shake tweener (random offsets of fading strength around the start position).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class ShakeTweener : Tweener
    {
        readonly DOGetter<Vector3> getter;
        readonly DOSetter<Vector3> setter;
        readonly Vector3 strength;
        readonly int vibrato;
        readonly float randomness;
        readonly bool fadeOut, ignoreZ;
        Vector3 origin;
        Vector3[] points;

        internal ShakeTweener(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration,
            Vector3 strength, int vibrato, float randomness, bool fadeOut, bool ignoreZ)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.duration = duration;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.fadeOut = fadeOut;
            this.ignoreZ = ignoreZ;
            easeType = Ease.Linear;
        }

        internal override void Startup()
        {
            origin = getter();
            int n = Math.Max(2, (int)(vibrato * duration));
            points = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < n; i++)
            {
                float power = fadeOut ? 1 - (float)i / n : 1;
                Vector3 dir;
                if (ignoreZ)
                {
                    if (i > 1) angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                    float rad = angle * MathF.PI / 180;
                    dir = new Vector3(MathF.Cos(rad), MathF.Sin(rad), 0);
                }
                else dir = UnityEngine.Random.insideUnitSphere.normalized;
                points[i] = new Vector3(dir.x * strength.x, dir.y * strength.y, dir.z * strength.z) * power;
            }
        }

        internal override void Render(float time)
        {
            float f = Math.Clamp(Progress(time), 0, 1) * (points.Length - 1);
            int i = Math.Min((int)f, points.Length - 2);
            float k = f - i;
            setter(origin + points[i] + (points[i + 1] - points[i]) * k);
        }
    }
}
