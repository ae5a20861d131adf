// Stand-in for DOTween (tweening): Sequence, a timeline of nested tweens and intervals driven as one tween.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastInsert;

        internal Sequence() { easeType = Ease.Linear; }

        internal Sequence Insert(float at, Tween t)
        {
            // As DOTween: only fresh, unnested tweens can be added, and only before the sequence starts.
            if (t == null || started || !t.active || t.started || t.sequenceParent != null || t == this) return this;
            DOTween.Unregister(t);
            t.sequenceParent = this;
            t.isPlaying = true;
            items.Add((at, t));
            lastInsert = at;
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        internal Sequence AddInterval(float interval)
        {
            if (started) return this;
            lastInsert = duration;
            duration += Math.Max(0, interval);
            return this;
        }

        internal float LastInsert => lastInsert;

        internal override void Startup() { }

        // Nested tweens start (capturing their start values) when the timeline reaches them.
        internal override void Render(float time)
        {
            float pos = Progress(time) * duration;
            foreach (var (at, t) in items)
            {
                if (!active) return;
                if (!t.active || t.isComplete || pos < at) continue;
                if (t.TargetGone) { t.active = false; continue; }
                t.Goto(pos - at);
            }
        }
    }
}
