/*
 * Binds the project-wide services into the project container. It runs the two nested installers
 * first, then declares signals and binds the loading and asset bundle services, the exchange
 * handlers and the managers. Every one of these is bound AsSingle, so each type has one shared
 * instance. Managers are built by their own static Inject methods. NonLazy makes Zenject create a
 * binding as soon as the container is built rather than at its first request.
 */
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
      // Both installers add their bindings to this same container before the bindings below.
      FluxInstaller.Install(Container);
      TorrerenInstaller.Install(Container);

      // A signal type must be declared here before it can be injected or fired.
      Container.DeclareSignal<SceneReadySignal>();
      Container.DeclareSignal<MainSceneLoaderCompleteSignal>();
      Container.DeclareSignal<AssetBundleManagerStatusSignal>();
      Container.Bind<LoadingManager>().AsSingle().NonLazy();
      // Creates a new GameObject that carries the AssetBundleManager component, instead of finding
      // an existing one.
      Container.Bind<AssetBundleManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

      // These three have no NonLazy, so each is created the first time something asks for it.
      Container.Bind<ScoreExchangeHandler>().AsSingle();
      Container.Bind<BoosterExchangeHandler>().AsSingle();
      Container.Bind<UnlimitedLifeExchangeHandler>().AsSingle();

      // FromMethod passes the InjectContext to the manager's static Inject. The container keeps
      // whatever object Inject returns and, because of AsSingle, reuses it for every request.
      Container.Bind<LifeManager>().FromMethod(LifeManager.Inject).AsSingle().NonLazy();
      Container.Bind<MockScoreManager>().FromMethod(MockScoreManager.Inject).AsSingle().NonLazy();
      Container.Bind<AreaDataManager>().FromMethod(AreaDataManager.Inject).AsSingle().NonLazy();
      Container.Bind<CharacterInfoManager>().FromMethod(CharacterInfoManager.Inject).AsSingle().NonLazy();
      Container.Bind<PopupManager>().FromMethod(PopupManager.Inject).AsSingle().NonLazy();
      Container.Bind<MessageManager>().FromMethod(MessageManager.Inject).AsSingle().NonLazy();
      Container.Bind<SocialInteractionManager>().FromMethod(SocialInteractionManager.Inject).AsSingle().NonLazy();
      Container.Bind<com.calnero.managers.BadgeManager>().FromMethod(com.calnero.managers.BadgeManager.Inject).AsSingle().NonLazy();
      Container.Bind<SkinInfoManager>().FromMethod(SkinInfoManager.Inject).AsSingle().NonLazy();
      Container.Bind<UnlockManager>().FromMethod(UnlockManager.Inject).AsSingle().NonLazy();
      Container.Bind<Match3.TutorialManager>().FromMethod(Match3.TutorialManager.Inject).AsSingle().NonLazy();
      Container.Bind<Match3ResultTracker>().FromMethod(Match3ResultTracker.Inject).AsSingle().NonLazy();
      Container.Bind<Match3.LevelManager>().FromMethod(Match3.LevelManager.Inject).AsSingle().NonLazy();
      Container.Bind<FoodManager>().FromMethod(FoodManager.Inject).AsSingle().NonLazy();
      Container.Bind<MonologueManager>().FromMethod(MonologueManager.Inject).AsSingle().NonLazy();
      // Lazy, like the exchange handlers: it is built only when first requested.
      Container.Bind<com.calnero.RateApp.RateAppManager>().AsSingle();
      Container.Bind<OfflineConflictResolver>().FromMethod(OfflineConflictResolver.Inject).AsSingle().NonLazy();
      Container.Bind<com.calnero.managers.cheatManager.CheatManager>().FromMethod(com.calnero.managers.cheatManager.CheatManager.Inject).AsSingle().NonLazy();
      // The cheat key the cheat listener waits for, from the game's settings.
      Container.Bind<float>().FromMethod(context => context.Container.Resolve<com.calnero.managers.cheatManager.CheatManager>().TimeoutDuration);
      // float, int[] and Vector2Int are bound by type alone, so any injection of these types in
      // the project context receives the cheat manager's values. Resolving them also creates the
      // cheat manager if it does not exist yet.
      Container.Bind<int[]>().FromMethod(context => context.Container.Resolve<com.calnero.managers.cheatManager.CheatManager>().CheatKey);
      Container.Bind<UnityEngine.Vector2Int>().FromMethod(context => context.Container.Resolve<com.calnero.managers.cheatManager.CheatManager>().CheatRegion);
    }
  }
}
