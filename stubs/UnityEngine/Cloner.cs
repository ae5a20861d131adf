// Stand-in for Unity's engine (UnityEngine): Instantiate's deep copy of serialized fields, re-pointing references inside the copied tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        public static T Clone<T>(T original, Transform parent, (Vector3 pos, Quaternion rot)? place, bool worldPositionStays = false) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            Engine.BeginDefer();
            try
            {
                var was = Engine.BuildingAsset;
                Engine.BuildingAsset = false;
                var root = CloneTree(sourceGo, map);
                Engine.BuildingAsset = was;
                root.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.ToList()) if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                if (place != null) { root.transform.position = place.Value.pos; root.transform.rotation = place.Value.rot; }
                Engine.Wake(root);
                return (T)map[original];
            }
            finally { Engine.EndDefer(); }
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            // Only the name, active state and tag are carried over to the new object, whereas
            // Unity's copy also keeps the layer.
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go._activeSelf = src._activeSelf;
            go.tag = src.tag;
            map[src] = go;
            var t = go.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            if (src.transform is RectTransform sr && t is RectTransform tr) { tr.sizeDelta = sr.sizeDelta; tr.pivot = sr.pivot; tr.anchorMin = sr.anchorMin; tr.anchorMax = sr.anchorMax; }
            map[src.transform] = t;
            foreach (var c in src.Components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.Components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.Children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.SetParent(t, false);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => !x.IsInitOnly && !x.IsNotSerialized && (x.IsPublic || x.IsDefined(typeof(SerializeField), true))));
            return _fields[type] = list.ToArray();
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map, 0));
        }

        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case string _: return v;
                case Events.UnityEventBase e:
                    var copied = (Events.UnityEventBase)Activator.CreateInstance(v.GetType());
                    foreach (var (target, method) in e.Persistent) copied.AddPersistentListener((Object)Remap(target, map, depth + 1), method);
                    return copied;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Remap(e, map, depth + 1));
                    return list;
            }
            var type = v.GetType();
            // Serializable classes nested eight or more levels deep, and any class without
            // [Serializable] or a parameterless constructor, fall through and are shared by
            // reference between original and clone, whereas Unity's Instantiate never shares a
            // plain class instance with the original.
            if (type.IsClass && type.IsSerializable && depth < 8 && type.GetConstructor(Type.EmptyTypes) != null && !(v is Delegate))
            {
                var copy = Activator.CreateInstance(type);
                foreach (var f in SerializedFields(type)) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }
}
