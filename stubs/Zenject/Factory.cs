// Stand-in for Zenject (dependency injection): factories that make a new injected object per Create call.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public class Factory<TValue>
    {
        [Inject] DiContainer _container = null;

        public virtual TValue Create() =>
            (TValue)(_container ?? throw new ZenjectException($"{GetType().Name} was not made by a container"))
                .InstantiateExplicit(typeof(TValue), new List<(Type, object)>());
    }

    public class Factory<TParam1, TValue>
    {
        [Inject] DiContainer _container = null;

        public virtual TValue Create(TParam1 param) =>
            (TValue)(_container ?? throw new ZenjectException($"{GetType().Name} was not made by a container"))
                .InstantiateExplicit(typeof(TValue), new List<(Type, object)> { (typeof(TParam1), param) });
    }
}
