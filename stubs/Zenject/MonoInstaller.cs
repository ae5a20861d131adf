// Stand-in for Zenject (dependency injection): an installer component that a context runs.
using System;
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        [Inject] protected DiContainer Container { get; private set; }

        public virtual void InstallBindings() => throw new NotImplementedException($"{GetType().Name} does not override InstallBindings");
    }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
    }
}
