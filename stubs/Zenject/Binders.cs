// Stand-in for Zenject (dependency injection): the fluent binding chain, Bind<T>().To<U>().FromX().AsSingle().NonLazy().
using System;

namespace Zenject
{
    public class NonLazyBinder
    {
        internal readonly Binding Binding;

        internal NonLazyBinder(Binding binding) { Binding = binding; }

        /// <summary>
        /// Returns nothing, so no call can follow NonLazy() in this stub; Zenject's NonLazy returns
        /// a binder that can take IfNotBound().
        /// </summary>
        public void NonLazy() => Binding.NonLazy = true;
    }

    public class ScopeNonLazyBinder : NonLazyBinder
    {
        internal ScopeNonLazyBinder(Binding binding) : base(binding) { }

        public NonLazyBinder AsSingle()
        {
            Binding.Single = true;
            return this;
        }

        public NonLazyBinder AsTransient()
        {
            Binding.Single = false;
            return this;
        }
    }

    public class FromBinderGeneric<TContract> : ScopeNonLazyBinder
    {
        internal FromBinderGeneric(Binding binding) : base(binding) { }

        ScopeNonLazyBinder From(Binding.Source source)
        {
            Binding.From = source;
            return this;
        }

        public ScopeNonLazyBinder FromNew() => From(Binding.Source.New);

        public ScopeNonLazyBinder FromMethod(Func<InjectContext, TContract> method)
        {
            Binding.Method = context => method(context);
            return From(Binding.Source.Method);
        }

        public ScopeNonLazyBinder FromInstance(TContract instance)
        {
            Binding.Instance = instance;
            return From(Binding.Source.Instance);
        }

        public ScopeNonLazyBinder FromNewComponentOnNewGameObject() => From(Binding.Source.NewComponentOnNewGameObject);

        public ScopeNonLazyBinder FromComponentInHierarchy() => From(Binding.Source.ComponentInHierarchy);
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(Binding binding) : base(binding) { }

        public FromBinderGeneric<TConcrete> To<TConcrete>() where TConcrete : TContract
        {
            Binding.Concrete = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(Binding);
        }
    }
}
