// Stand-in for Unity's engine (UnityEngine): Resources.Load reads data assets from JSON files, art comes back as blank placeholders, prefabs and controllers are the ones the host registered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Folder of the JSON data files (not a Unity API).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        // A new start reads the data afresh, as a new process would.
        static Resources() => Engine.Resetting += _loaded.Clear;

        /// <summary>Registers a prefab, controller or asset under a resource path (the host's part; not a Unity API).</summary>
        public static void Register(string path, Object asset) => _registered[path] = asset;

        static bool IsArt(Type t) => typeof(Sprite).IsAssignableFrom(t) || typeof(U2D.SpriteAtlas).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t) || typeof(Font).IsAssignableFrom(t);

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            if (_registered.TryGetValue(path, out var reg) && type.IsInstanceOfType(reg)) return reg;
            // A prefab asked for by one of its components, as Resources.Load<SomeBehaviour> does.
            if (reg is GameObject prefab && typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            if (_loaded.TryGetValue((path, type), out var done)) return done;
            Object result = null;
            if (IsArt(type))
                result = (Object)Activator.CreateInstance(type, true);
            else
            {
                var file = new[] { ".json", ".txt", "" }.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);
                if (file == null) return null;
                var text = File.ReadAllText(file);
                if (typeof(TextAsset).IsAssignableFrom(type) || type == typeof(Object)) result = new TextAsset(text);
                else if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)) result = (Object)FromJson(text, type);
            }
            if (result == null) return null;
            result.name = Path.GetFileName(path);
            return _loaded[(path, type)] = result;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            var prefix = path.TrimEnd('/') + "/";
            foreach (var p in _registered.Keys.Where(k => k.StartsWith(prefix) || path == ""))
                if (Load(p, typeof(T)) is T t) found.Add(t);
            var dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                    if (Load(rel.Substring(0, rel.Length - 5), typeof(T)) is T t) found.Add(t);
                }
            return found.ToArray();
        }

        public static void UnloadUnusedAssets() { }

        /// <summary>Reads an asset's serialized fields from JSON, as Unity's serializer does.</summary>
        public static object FromJson(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type, Settings);
        }

        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            Converters = { new AssetReferenceConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type) =>
                Cloner.SerializedFields(type).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var c = base.CreateObjectContract(type);
                // As Unity does, every serialized object that asks for it hears when it is read, nested ones too.
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                    c.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                if (typeof(Object).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null && !type.IsValueType)
                    c.DefaultCreator = () => Activator.CreateInstance(type, true);
                return c;
            }
        }

        /// <summary>An asset field in data holds the asset's resource path.</summary>
        sealed class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);
            public override bool CanWrite => false;
            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s) =>
                reader.TokenType == JsonToken.String ? Load((string)reader.Value, t) : null;
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) => throw new NotSupportedException();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object { public Bounds bounds => new Bounds(Vector3.zero, Vector3.one); }
    public class AudioClip : Object { public float length => 1f; }
    public class Font : Object { }
}

namespace UnityEngine
{
    /// <summary>A bundle of art: every asset asked of it is a blank placeholder named after it.</summary>
    public class AssetBundle : Object
    {
        public T LoadAsset<T>(string name) where T : Object
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return asset;
        }
    }
}
