// Stand-in for Unity's engine (UnityEngine): game objects holding components in a hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool _activeSelf = true;
        internal SceneData _scene;
        internal bool IsAsset;
        Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            IsAsset = Engine.BuildingAsset;
            var rect = components.Contains(typeof(RectTransform));
            _transform = rect ? new RectTransform() : new Transform();
            _transform.Attach(this);
            Components.Add(_transform);
            if (!IsAsset)
            {
                Engine.Live.Add(this);
                MoveToScene(SceneManager.SceneForNewObjects);
            }
            foreach (var t in components.Where(t => t != typeof(RectTransform) && t != typeof(Transform))) AddComponent(t);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag never complains; Unity throws when
        /// a tag not defined in the project is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) => tag == t;

        public Scene scene { get { var root = transform.root.gameObject; return root._scene != null ? new Scene(root._scene) : default; } }

        internal void MoveToScene(SceneData scene)
        {
            _scene?.Roots.Remove(this);
            _scene = scene;
            if (scene != null && transform.parent == null && !scene.Roots.Contains(this)) scene.Roots.Add(this);
        }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => !_destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            var now = activeInHierarchy;
            if (!was && now) Engine.Wake(this);
            else if (was && !now) Engine.Sleep(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(_transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.CopyFrom(_transform);
                Components[Components.IndexOf(_transform)] = rect;
                _transform = rect;
                rect.Attach(this);
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }

        public T[] GetComponents<T>() => Components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var child in go.transform.Children.ToList()) Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>
        /// Walks up from this object to the root and returns the first match, even on inactive
        /// objects, whereas Unity's GetComponentInParent by default skips components on inactive
        /// game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string method, object arg = null) => Engine.SendMessage(this, method, arg);

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                // A path from a root ("/A/B"), or the end of any object's path ("A/B").
                var parts = name.Trim('/').Split('/');
                return Engine.Live.FirstOrDefault(g => g.activeInHierarchy && PathEndsWith(g.transform, parts, name.StartsWith("/")));
            }
            return Engine.Live.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        static bool PathEndsWith(Transform t, string[] parts, bool fromRoot)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return !fromRoot || t == null;
        }
    }
}
