// Stand-in for Zenject (dependency injection): the project-wide container that every scene container falls back to.
using System;
using UnityEngine;

namespace Zenject
{
    public class ProjectContext
    {
        static ProjectContext()
        {
            Engine.Resetting += () => Instance = null;
        }

        ProjectContext()
        {
            Container = new DiContainer { IsProject = true };
        }

        /// <summary>Null until Create is called; cleared by Engine.Reset.</summary>
        public static ProjectContext Instance { get; private set; }

        public DiContainer Container { get; }

        /// <summary>Builds the project container, lets install add its bindings, then resolves the NonLazy ones.</summary>
        public static ProjectContext Create(Action<DiContainer> install)
        {
            var context = new ProjectContext();
            Instance = context;
            install(context.Container);
            context.Container.ResolveRoots();
            return context;
        }
    }
}
