// Stand-in for Zenject (dependency injection): a scene's context, which runs its installers and injects the scene's objects before their Awake.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        void Awake()
        {
            // Without ProjectContext.Create the parent is null. Zenject instead creates its
            // project context on first use.
            Container = new DiContainer(ProjectContext.Instance?.Container) { ContextScene = gameObject.scene };
            Container.Bind<SceneContext>().FromInstance(this);
            foreach (var installer in Installers.Where(i => i != null))
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            var behaviours = gameObject.scene.GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true))
                .Where(b => b != this && !(b is MonoInstaller))
                .ToList();
            foreach (var behaviour in behaviours) Container.Inject(behaviour);
            Container.ResolveRoots();
        }
    }
}
