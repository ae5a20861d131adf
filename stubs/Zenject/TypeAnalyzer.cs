// Stand-in for Zenject (dependency injection): reflects and caches where each type takes injection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public static class TypeAnalyzer
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly ConcurrentDictionary<Type, ZenjectTypeInfo> _infos = new ConcurrentDictionary<Type, ZenjectTypeInfo>();

        public static ZenjectTypeInfo GetInfo(Type type) => _infos.GetOrAdd(type, Analyze);

        static ZenjectTypeInfo Analyze(Type type)
        {
            var fields = new List<InjectableInfo>();
            var properties = new List<InjectableInfo>();
            var methods = new List<PostInjectableInfo>();
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Declared))
                {
                    var a = f.GetCustomAttribute<InjectAttribute>();
                    if (a != null) fields.Add(new InjectableInfo(f.FieldType, f.Name, a.Optional, null, f.SetValue));
                }
                foreach (var p in t.GetProperties(Declared))
                {
                    var a = p.GetCustomAttribute<InjectAttribute>();
                    if (a != null && p.GetIndexParameters().Length == 0)
                        properties.Add(new InjectableInfo(p.PropertyType, p.Name, a.Optional, null, Setter(t, p)));
                }
                foreach (var m in t.GetMethods(Declared))
                    if (m.IsDefined(typeof(InjectAttribute)))
                        methods.Add(new PostInjectableInfo(m, m.GetParameters().Select(Parameter).ToList()));
            }
            var ctor = type.IsAbstract || type.IsInterface || typeof(Component).IsAssignableFrom(type) ? null : Constructor(type);
            var ctorArgs = ctor?.GetParameters().Select(Parameter).ToList() ?? new List<InjectableInfo>();
            return new ZenjectTypeInfo(type, ctor, ctorArgs, fields, properties, methods);
        }

        static ConstructorInfo Constructor(Type type)
        {
            var all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (all.Length <= 1) return all.FirstOrDefault();
            var marked = all.Where(c => c.IsDefined(typeof(InjectAttribute))).ToArray();
            if (marked.Length == 1) return marked[0];
            var open = all.Where(c => c.IsPublic).ToArray();
            if (open.Length == 1) return open[0];
            return all.OrderBy(c => c.GetParameters().Length).First();
        }

        static InjectableInfo Parameter(ParameterInfo p) =>
            new InjectableInfo(p.ParameterType, p.Name, p.HasDefaultValue || p.GetCustomAttribute<InjectAttribute>()?.Optional == true,
                p.HasDefaultValue ? p.DefaultValue : null, null);

        static Action<object, object> Setter(Type declaring, PropertyInfo p)
        {
            if (p.SetMethod != null) return p.SetValue;
            var backing = declaring.GetField($"<{p.Name}>k__BackingField", Declared);
            if (backing != null) return backing.SetValue;
            return (o, v) => throw new ZenjectException($"[Inject] property '{p.Name}' of '{declaring}' has no setter");
        }
    }
}
