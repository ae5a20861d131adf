// Stand-in for Unity's engine (UnityEngine): curves of keys, evaluated by linear interpolation between keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { m_Keys.AddRange(keys.OrderBy(k => k.time)); }

        public Keyframe[] keys => m_Keys.ToArray();

        public int AddKey(float time, float value)
        {
            var key = new Keyframe(time, value);
            if (m_Keys.Any(k => k.time == key.time)) return -1;
            m_Keys.Add(key);
            m_Keys = m_Keys.OrderBy(k => k.time).ToList();
            return m_Keys.IndexOf(key);
        }

        public float Evaluate(float time)
        {
            if (m_Keys.Count == 0) return 0;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (int i = 1; i < m_Keys.Count; i++)
                if (time <= m_Keys[i].time)
                {
                    var a = m_Keys[i - 1]; var b = m_Keys[i];
                    // This is a straight-line blend between neighbouring keys, while Unity blends
                    // along each key's tangents, so values between keys differ.
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            return m_Keys[m_Keys.Count - 1].value;
        }
    }
}
