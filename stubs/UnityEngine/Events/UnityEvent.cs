// Stand-in for Unity's engine (UnityEngine.Events): events with runtime listeners, and the persistent calls a scene or prefab holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<(Object target, string method)> Persistent = new List<(Object, string)>();

        /// <summary>A call the scene or prefab file holds: a method of an object, re-pointed at the copy when the object is instantiated (the host's part; not a Unity API).</summary>
        public void AddPersistentListener(Object target, string method) => Persistent.Add((target, method));

        protected void InvokePersistent(params object[] args)
        {
            foreach (var (target, method) in Persistent.ToList())
            {
                if (target == null) continue;
                var m = target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
        }

        public void RemoveAllListeners() => Clear();
        protected abstract void Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => _listeners.Add(a);
        public void Invoke() { InvokePersistent(); foreach (var l in _listeners.ToList()) l(); }
        protected override void Clear() => _listeners.Clear();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => _listeners.Add(a);
        public void Invoke(T0 arg) { InvokePersistent(arg); foreach (var l in _listeners.ToList()) l(arg); }
        protected override void Clear() => _listeners.Clear();
    }
}
