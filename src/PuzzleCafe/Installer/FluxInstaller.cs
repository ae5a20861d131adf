/*
 * Installs five eagerly built singletons. Four are made by their own static Inject method;
 * DataValidation is made by plain construction.
 */
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer
{
  public class FluxInstaller : Installer<FluxInstaller>
  {
    public override void InstallBindings()
    {
      Container.Bind<ConnectionManager>().FromMethod(ConnectionManager.Inject).AsSingle().NonLazy();
      Container.Bind<LogManager>().FromMethod(LogManager.Inject).AsSingle().NonLazy();
      Container.Bind<FluxManager>().FromMethod(FluxManager.Inject).AsSingle().NonLazy();
      Container.Bind<DataManager>().FromMethod(DataManager.Inject).AsSingle().NonLazy();
      // DataValidation resolves as itself or through any interface it implements, all to the same
      // instance.
      Container.BindInterfacesAndSelfTo<DataValidation>().AsSingle().NonLazy();
    }
  }
}
