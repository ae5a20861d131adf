// Stand-in for Zenject (dependency injection): one binding statement, how it makes its object and whether it keeps it.
using System;
using UnityEngine;

namespace Zenject
{
    internal sealed class Binding
    {
        internal enum Source { New, Method, Instance, NewComponentOnNewGameObject, ComponentInHierarchy }

        readonly DiContainer _container;
        object _instance;
        bool _hasInstance, _creating;

        internal Binding(DiContainer container, Type concrete)
        {
            _container = container;
            Concrete = concrete;
        }

        internal Type Concrete;
        internal Source From;
        internal Func<InjectContext, object> Method;
        internal object Instance;
        internal bool Single, NonLazy;

        internal object GetInstance(InjectContext context)
        {
            if (_hasInstance) return _instance;
            if (_creating) throw new ZenjectException($"Circular dependency creating '{Concrete}'{context.Where}");
            Action inject = null;
            object instance;
            _creating = true;
            try { instance = Create(context, out inject); }
            finally { _creating = false; }
            // Each binding keeps its own instance, so two AsSingle bindings to the same concrete
            // type give two objects; Zenject shares one.
            if (Single || From == Source.Instance)
            {
                _instance = instance;
                _hasInstance = true;
            }
            // Members are injected after the instance is kept, so field and method injection may be circular.
            inject?.Invoke();
            return instance;
        }

        object Create(InjectContext context, out Action inject)
        {
            inject = null;
            switch (From)
            {
                case Source.Instance:
                    return Instance;
                case Source.Method:
                    return Method(context.WithContainer(_container));
                case Source.ComponentInHierarchy:
                    return _container.FindInHierarchy(Concrete)
                        ?? throw new ZenjectException($"No '{Concrete}' found in the scene hierarchy{context.Where}");
                case Source.NewComponentOnNewGameObject:
                    if (!typeof(Component).IsAssignableFrom(Concrete)) throw new ZenjectException($"'{Concrete}' is not a Component");
                    var gameObject = new GameObject(Concrete.Name);
                    gameObject.SetActive(false);
                    _container.Place(gameObject);
                    var component = gameObject.AddComponent(Concrete);
                    inject = () =>
                    {
                        _container.Inject(component);
                        gameObject.SetActive(true);
                    };
                    return component;
                default:
                    var instance = _container.Construct(Concrete, null);
                    inject = () => _container.InjectMembers(instance, Concrete, null);
                    return instance;
            }
        }
    }
}
