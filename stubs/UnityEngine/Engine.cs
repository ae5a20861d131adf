// Stand-in for Unity's engine (UnityEngine): the player loop, run by the host a frame at a time. Not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        static readonly List<Component> _deferred = new List<Component>();
        static int _deferDepth;
        static readonly List<(Object obj, float at)> _destroyQueue = new List<(Object, float)>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> _invokes = new List<(MonoBehaviour, string, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool BuildingAsset;

        /// <summary>Raised once a frame after Update and the coroutines, before LateUpdate (tweens run here).</summary>
        public static event Action Frame;

        /// <summary>Raised by Reset before the engine state is cleared.</summary>
        public static event Action Resetting;

        /// <summary>Builds an object outside any scene (a prefab): it gets no lifecycle calls until cloned.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            var was = BuildingAsset;
            BuildingAsset = true;
            try { return build(); }
            finally { BuildingAsset = was; }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance();
            // Behaviours made during this frame are not started yet, so one list serves the whole frame.
            var behaviours = Behaviours().ToList();
            // Start, Update and LateUpdate follow the order of objects and their components, and
            // DefaultExecutionOrder only sorts the Awake and OnEnable batches in EndDefer, whereas
            // Unity applies it to these calls too.
            foreach (var b in behaviours)
            {
                if (!b._started && !b._destroyed && b.isActiveAndEnabled && b._awoken)
                {
                    b._started = true;
                    var r = Call(b, "Start");
                    if (r is IEnumerator e) b.StartCoroutine(e);
                }
            }
            MouseEvents.Send();
            foreach (var b in behaviours) if (Running(b)) Call(b, "Update");
            RunCoroutines();
            RunInvokes();
            foreach (var a in Live.SelectMany(g => g.Components).OfType<Animator>().ToList())
                if (a.isActiveAndEnabled) a.Update(Time.deltaTime);
            Frame?.Invoke();
            foreach (var b in behaviours) if (Running(b)) Call(b, "LateUpdate");
            RunDestroys();
            SceneManager.ProcessOperations();
        }

        public static void Run(float seconds)
        {
            var end = Time.time + seconds;
            while (Time.time < end - 1e-4f) Step();
        }

        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var go in Live.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            foreach (var go in Live.ToList()) go._destroyed = true;
            Live.Clear(); _deferred.Clear(); _deferDepth = 0; _destroyQueue.Clear(); _coroutines.Clear(); _invokes.Clear();
            SceneManager.ResetScenes();
            MouseEvents.Reset();
            Time.Reset();
            Application.QuitRequested = false;
        }

        static IEnumerable<MonoBehaviour> Behaviours() => Live.SelectMany(g => g.Components).OfType<MonoBehaviour>();

        static bool Running(MonoBehaviour b) => b._started && !b._destroyed && b.isActiveAndEnabled;

        // --- lifecycle ---

        internal static void BeginDefer() => _deferDepth++;

        internal static void EndDefer()
        {
            if (--_deferDepth > 0) return;
            while (_deferred.Count > 0)
            {
                var batch = _deferred.OrderBy(Order).ToList();
                _deferred.Clear();
                foreach (var c in batch) WakeOne(c);
            }
        }

        static int Order(Component c) => c.GetType().GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;

        internal static void Wake(Component c)
        {
            if (c.gameObject.IsAsset || !c.gameObject.activeInHierarchy) return;
            if (_deferDepth > 0) _deferred.Add(c); else WakeOne(c);
        }

        internal static void Wake(GameObject go)
        {
            if (go.IsAsset || !go.activeInHierarchy) return;
            foreach (var c in go.Components.ToList()) Wake(c);
            foreach (var child in go.transform.Children.ToList()) Wake(child.gameObject);
        }

        static void WakeOne(Component c)
        {
            if (c._destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c._awoken)
            {
                c._awoken = true;
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b._enabledCalled && b.gameObject.activeInHierarchy)
            {
                b._enabledCalled = true;
                if (b is MonoBehaviour) Call(b, "OnEnable");
            }
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var c in go.Components.OfType<Behaviour>().ToList())
            {
                // Deactivating an object stops its coroutines; disabling a behaviour does not.
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                Disable(c);
            }
            foreach (var child in go.transform.Children.ToList()) Sleep(child.gameObject);
        }

        static void Disable(Behaviour b)
        {
            if (!b._enabledCalled) return;
            b._enabledCalled = false;
            if (b is MonoBehaviour) Call(b, "OnDisable");
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (value) WakeOne(b);
            else Disable(b);
        }

        // --- destroy ---

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj._destroyed) return;
            _destroyQueue.Add((obj, Time.time + t));
        }

        static void RunDestroys()
        {
            var due = _destroyQueue.Where(d => d.at <= Time.time + 1e-5f).ToList();
            foreach (var d in due) _destroyQueue.Remove(d);
            foreach (var d in due) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Sleep(go);
                DestroyTree(go);
                go.transform.parent?.Children.Remove(go.transform);
                go._scene?.Roots.Remove(go);
            }
            else if (obj is Component c)
            {
                // A Transform passed here is removed like any other component, whereas Unity
                // refuses to destroy a Transform and logs an error.
                if (c is Behaviour b) Disable(b);
                if (c._awoken && c is MonoBehaviour) Call(c, "OnDestroy");
                c._destroyed = true;
                c.gameObject.Components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.Children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.Components.ToList())
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c._awoken && c is MonoBehaviour) Call(c, "OnDestroy");
                CancelInvoke(c as MonoBehaviour);
                c._destroyed = true;
            }
            go._destroyed = true;
            Live.Remove(go);
        }

        // --- reflection calls ---

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return _methods[(type, name)] = m;
        }

        internal static object Call(object target, string method, object arg = null)
        {
            var m = FindMethod(target.GetType(), method);
            // A name that matches no method is skipped silently, so an Invoke with a wrong name
            // does nothing, where Unity logs that the method could not be called.
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void SendMessage(GameObject go, string method, object arg)
        {
            foreach (var c in go.Components.OfType<MonoBehaviour>().ToList()) Call(c, method, arg);
        }

        // --- coroutines ---

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner };
            if (routine == null) { co.Done = true; return co; }
            co.Stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            // A coroutine that ends within the call gives no handle, as the game's code expects of Unity.
            return co.Done ? null : co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            foreach (var c in _coroutines.Where(c => c.Owner == (object)owner && c == co).ToList()) Finish(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in _coroutines.Where(c => ReferenceEquals(c.Owner, owner)).ToList()) Finish(c);
        }

        static void Finish(Coroutine co)
        {
            co.Done = true;
            _coroutines.Remove(co);
        }

        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.Stack.Push(nested); continue; }
                co.Waiting = y;
                co.WaitStart = Time.time;
                co.WaitFrame = Time.frameCount;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.WaitFrame >= Time.frameCount) return false;
            switch (co.Waiting)
            {
                case WaitForSeconds w: return Time.time >= co.WaitStart + w.Seconds - 1e-5f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.Done) continue;
                if (co.Owner == null || co.Owner._destroyed) { Finish(co); continue; }
                if (Ready(co)) Advance(co);
            }
        }

        // --- Invoke ---

        internal static void Invoke(MonoBehaviour owner, string method, float time) =>
            _invokes.Add((owner, method, Time.time + time));

        internal static void CancelInvoke(MonoBehaviour owner) =>
            _invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));

        static void RunInvokes()
        {
            foreach (var inv in _invokes.Where(i => i.at <= Time.time + 1e-5f).ToList())
            {
                _invokes.Remove(inv);
                if (inv.owner == null) continue;
                if (inv.owner.isActiveAndEnabled) Call(inv.owner, inv.method);
            }
        }
    }
}
