// Stand-in for Zenject (dependency injection): the container that holds bindings, resolves them (falling back to its parent) and injects objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public class DiContainer
    {
        const int MaxDepth = 200;
        [ThreadStatic] static int _depth;
        readonly Dictionary<Type, List<Binding>> _bindings = new Dictionary<Type, List<Binding>>();
        readonly List<Binding> _all = new List<Binding>();
        internal Scene ContextScene;
        internal bool IsProject;

        public DiContainer(DiContainer parent = null)
        {
            Parent = parent;
            Bind<DiContainer>().FromInstance(this);
        }

        public DiContainer Parent { get; }

        public ConcreteBinderGeneric<TContract> Bind<TContract>() =>
            new ConcreteBinderGeneric<TContract>(AddBinding(typeof(TContract), new[] { typeof(TContract) }));

        public FromBinderGeneric<T> BindInterfacesAndSelfTo<T>() =>
            new FromBinderGeneric<T>(AddBinding(typeof(T), typeof(T).GetInterfaces().Prepend(typeof(T))));

        /// <summary>
        /// BindFactory returns nothing here, so TValue is always made by InstantiateExplicit.
        /// Zenject's BindFactory returns a binder that can choose how the value is made.
        /// </summary>
        public void BindFactory<TValue, TFactory>() where TFactory : Factory<TValue> => Bind<TFactory>().AsSingle();

        public void BindFactory<TParam1, TValue, TFactory>() where TFactory : Factory<TParam1, TValue> => Bind<TFactory>().AsSingle();

        public void DeclareSignal<TSignal>() where TSignal : class => Bind<TSignal>().AsSingle();

        Binding AddBinding(Type concrete, IEnumerable<Type> contracts)
        {
            var binding = new Binding(this, concrete);
            foreach (var contract in contracts)
            {
                if (!_bindings.TryGetValue(contract, out var list)) _bindings[contract] = list = new List<Binding>();
                list.Add(binding);
            }
            _all.Add(binding);
            return binding;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        /// <summary>The bound instance, or null when nothing is bound for T.</summary>
        public T TryResolve<T>() where T : class => (T)Resolve(new InjectContext(this, typeof(T)) { Optional = true });

        public object Resolve(Type type) => Resolve(new InjectContext(this, type));

        internal object Resolve(InjectContext context)
        {
            _depth++;
            try
            {
                if (_depth > MaxDepth) throw new ZenjectException($"Circular dependency resolving '{context.MemberType}'{context.Where}");
                for (var c = this; c != null; c = c.Parent)
                {
                    if (!c._bindings.TryGetValue(context.MemberType, out var list) || list.Count == 0) continue;
                    // Only a binding for the exact requested type is found. Zenject also fills a
                    // List<T> with every binding of T, but here that would need a binding of
                    // List<T> itself.
                    if (list.Count > 1) throw new ZenjectException($"Found {list.Count} bindings for '{context.MemberType}'{context.Where}");
                    return list[0].GetInstance(context);
                }
                if (context.Optional) return null;
                throw new ZenjectException($"Unable to resolve '{context.MemberType}'{context.Where}: it is not bound");
            }
            finally { _depth--; }
        }

        /// <summary>Resolves the NonLazy bindings; a context calls it when it has finished installing.</summary>
        public void ResolveRoots()
        {
            foreach (var binding in _all.Where(b => b.NonLazy).ToList())
                binding.GetInstance(new InjectContext(this, binding.Concrete));
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs = null) => (T)Instantiate(typeof(T), extraArgs);

        public object Instantiate(Type type, IEnumerable<object> extraArgs = null) =>
            InstantiateExplicit(type, extraArgs?.Select(a => (a?.GetType() ?? throw new ZenjectException($"Null argument given to instantiate '{type}'"), a)).ToList());

        internal object InstantiateExplicit(Type type, List<(Type type, object value)> args)
        {
            var instance = Construct(type, args);
            InjectMembers(instance, type, args);
            if (args != null && args.Count > 0)
                throw new ZenjectException($"Unused arguments ({string.Join(", ", args.Select(a => a.type.Name))}) when instantiating '{type}'");
            return instance;
        }

        internal object Construct(Type type, List<(Type type, object value)> args)
        {
            if (typeof(Component).IsAssignableFrom(type))
                throw new ZenjectException($"'{type}' is a Component and can't be made with new: bind it FromNewComponentOnNewGameObject or FromComponentInHierarchy");
            if (type.IsAbstract || type.IsInterface) throw new ZenjectException($"Can't instantiate abstract type '{type}'");
            var info = TypeAnalyzer.GetInfo(type);
            if (info.InjectConstructor == null)
            {
                if (type.IsValueType) return Activator.CreateInstance(type);
                throw new ZenjectException($"'{type}' has no constructor to inject");
            }
            var values = info.ConstructorInjectables.Select(p => ResolveMember(p, type, null, args)).ToArray();
            return Invoke(() => info.InjectConstructor.Invoke(values));
        }

        /// <summary>Fills the [Inject] fields and properties of an existing object, then calls its [Inject] methods.</summary>
        public void Inject(object injectable) => InjectMembers(injectable, injectable.GetType(), null);

        /// <summary>Injects every MonoBehaviour on the object and its children, inactive ones included.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Inject(behaviour);
        }

        internal void InjectMembers(object instance, Type type, List<(Type type, object value)> args)
        {
            var info = TypeAnalyzer.GetInfo(type);
            foreach (var member in info.FieldInjectables.Concat(info.PropertyInjectables))
                member.Setter(instance, ResolveMember(member, type, instance, args));
            foreach (var method in info.PostInjectMethods)
            {
                var values = method.InjectableInfo.Select(p => ResolveMember(p, type, instance, args)).ToArray();
                Invoke(() => method.Method.Invoke(instance, values));
            }
        }

        object ResolveMember(InjectableInfo member, Type objectType, object instance, List<(Type type, object value)> args)
        {
            var index = args?.FindIndex(a => member.MemberType.IsAssignableFrom(a.type)) ?? -1;
            if (index >= 0)
            {
                var value = args[index].value;
                args.RemoveAt(index);
                return value;
            }
            var context = new InjectContext(this, member.MemberType)
            {
                ObjectType = objectType, ObjectInstance = instance, MemberName = member.MemberName, Optional = member.Optional
            };
            var resolved = Resolve(context);
            if (resolved != null || !member.Optional) return resolved;
            return member.DefaultValue ?? (member.MemberType.IsValueType ? Activator.CreateInstance(member.MemberType) : null);
        }

        static object Invoke(Func<object> call)
        {
            try { return call(); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal Component FindInHierarchy(Type type)
        {
            var scene = ContextScene.IsValid() ? ContextScene : SceneManager.GetActiveScene();
            return scene.GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<Component>(true)).FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>Puts an object this container made into the context's scene (or DontDestroyOnLoad for the project).</summary>
        internal void Place(GameObject gameObject)
        {
            if (IsProject) UnityEngine.Object.DontDestroyOnLoad(gameObject);
            else if (ContextScene.IsValid() && gameObject.scene != ContextScene) gameObject.MoveToScene(ContextScene.Data);
        }
    }
}
