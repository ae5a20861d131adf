using Zenject;

namespace PuzzleCafe.Installer
{
  /// <summary>
  /// The project context's installer: scene loading and the signals every scene shares.
  /// </summary>
  public class ProjectInstaller : Installer<ProjectInstaller>
  {
    public override void InstallBindings()
    {
      Container.DeclareSignal<SceneReadySignal>();
      Container.Bind<LoadingManager>().AsSingle().NonLazy();
    }
  }
}
