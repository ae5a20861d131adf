// Stand-in for Unity's engine (UnityEngine.SceneManagement): scenes built by the host's builders, loaded and unloaded at the end of a frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string Name;
        public bool Loaded;
        public readonly List<GameObject> Roots = new List<GameObject>();
    }

    public struct Scene
    {
        internal readonly SceneData Data;
        internal Scene(SceneData data) { Data = data; }

        public string name => Data?.Name;
        public bool IsValid() => Data != null;
        public GameObject[] GetRootGameObjects() => Data?.Roots.Where(g => !g._destroyed).ToArray() ?? new GameObject[0];

        public static bool operator ==(Scene a, Scene b) => a.Data == b.Data;
        public static bool operator !=(Scene a, Scene b) => a.Data != b.Data;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => Data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        static readonly List<SceneData> _scenes = new List<SceneData>();
        static readonly List<(AsyncOperation op, Action run)> _pending = new List<(AsyncOperation, Action)>();
        static SceneData _active, _building;
        internal static SceneData DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad", Loaded = true };

        /// <summary>Registers how a scene is built (not a Unity API; the host's part).</summary>
        public static void RegisterBuilder(string sceneName, Action build) => _builders[sceneName] = build;

        internal static SceneData SceneForNewObjects => _building ?? _active ?? OpenEmpty();

        static SceneData OpenEmpty()
        {
            var s = new SceneData { Name = "Untitled", Loaded = true };
            _scenes.Add(s);
            return _active = s;
        }

        public static int sceneCount => _scenes.Count;
        public static Scene GetSceneAt(int i) => new Scene(_scenes[i]);
        public static Scene GetActiveScene() => new Scene(_active);
        public static Scene GetSceneByName(string name) => new Scene(_scenes.FirstOrDefault(s => s.Name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !scene.Data.Loaded || !_scenes.Contains(scene.Data)) return false;
            _active = scene.Data;
            return true;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene) => go.MoveToScene(scene.Data);

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(name, mode);

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!_builders.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            _pending.Add((op, () => Build(name, build, mode)));
            return op;
        }

        static void Build(string name, Action build, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in _scenes.ToList()) Unload(s);
            var scene = new SceneData { Name = name };
            _scenes.Add(scene);
            var previous = _building;
            _building = scene;
            Engine.BeginDefer();
            try { build(); }
            finally { _building = previous; }
            scene.Loaded = true;
            if (_active == null || mode == LoadSceneMode.Single) { _active = scene; Time.LevelLoadTime = Time.time; }
            Engine.EndDefer();
        }

        public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Any loaded scene is accepted here, even the only one; Unity refuses to unload the
            // last loaded scene and returns null.
            if (scene.Data == null || !_scenes.Contains(scene.Data)) return null;
            var op = new AsyncOperation();
            _pending.Add((op, () => Unload(scene.Data)));
            return op;
        }

        static void Unload(SceneData scene)
        {
            if (!_scenes.Contains(scene)) return;
            foreach (var go in scene.Roots.ToList()) Engine.DestroyNow(go);
            scene.Loaded = false;
            _scenes.Remove(scene);
            if (_active == scene) _active = _scenes.FirstOrDefault();
        }

        /// <summary>Runs the pending loads and unloads (the engine does at the end of each frame; the host once for the first scene).</summary>
        public static void ProcessOperations()
        {
            var batch = _pending.ToList();
            _pending.Clear();
            foreach (var (op, run) in batch)
            {
                run();
                op.Complete();
            }
        }

        internal static void ResetScenes()
        {
            _scenes.Clear(); _pending.Clear(); _active = null; _building = null;
            DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad", Loaded = true };
        }
    }
}
