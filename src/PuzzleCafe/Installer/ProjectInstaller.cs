using Calnero.AssetBundles.ConditionalLoader;
using com.calnero.managers.exchangeManager;
using FluxCore;
using Zenject;

namespace PuzzleCafe.Installer
{
  /// <summary>
  /// The project context's installer: the maker's and shared services, then what the preloader and
  /// every scene inject.
  /// </summary>
  public class ProjectInstaller : Installer<ProjectInstaller>
  {
    public override void InstallBindings()
    {
      FluxInstaller.Install(Container);
      TorrerenInstaller.Install(Container);

      Container.DeclareSignal<SceneReadySignal>();
      Container.DeclareSignal<AssetBundleManagerStatusSignal>();
      Container.Bind<LoadingManager>().AsSingle().NonLazy();
      Container.Bind<AssetBundleManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

      Container.Bind<ScoreExchangeHandler>().AsSingle();
      Container.Bind<BoosterExchangeHandler>().AsSingle();
      Container.Bind<UnlimitedLifeExchangeHandler>().AsSingle();

      Container.Bind<LifeManager>().FromMethod(LifeManager.Inject).AsSingle().NonLazy();
      Container.Bind<MockScoreManager>().FromMethod(MockScoreManager.Inject).AsSingle().NonLazy();
      Container.Bind<AreaDataManager>().FromMethod(AreaDataManager.Inject).AsSingle().NonLazy();
      Container.Bind<CharacterInfoManager>().FromMethod(CharacterInfoManager.Inject).AsSingle().NonLazy();
      Container.Bind<PopupManager>().FromMethod(PopupManager.Inject).AsSingle().NonLazy();
      Container.Bind<MessageManager>().FromMethod(MessageManager.Inject).AsSingle().NonLazy();
      Container.Bind<SocialInteractionManager>().FromMethod(SocialInteractionManager.Inject).AsSingle().NonLazy();
      Container.Bind<com.calnero.managers.BadgeManager>().FromMethod(com.calnero.managers.BadgeManager.Inject).AsSingle().NonLazy();
    }
  }
}
