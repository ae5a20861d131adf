/*
 * Sets up one scene's Zenject container with single-instance managers, signal declarations, the
 * injector factory and the shared cutscene bindings. Most services are built eagerly when the
 * container starts. Instances come from a static Inject method, from a new component on its own
 * GameObject, or from plain construction.
 */
using com.calnero.puzzlecafe;
using PuzzleCafe.Installer;
using UnityEngine;
using Zenject;

public class CutsceneEditorSceneInstaller : MonoInstaller<MainSceneInstaller>
{
  public override void InstallBindings()
  {
    Container
      .Bind<CustomerManager>()
      .FromNewComponentOnNewGameObject()
      .AsSingle()
      .NonLazy();

    Container
      .Bind<CharacterManager>()
      .AsSingle()
      .NonLazy();

    Container
      .Bind<SeatingManager>()
      .AsSingle()
      .NonLazy();

    Container.Bind<CustomerGroupManager>().
      FromMethod(CustomerGroupManager.Inject)
      .AsSingle()
      .NonLazy();

    // Runs the cutscene installer against this same container, so its bindings resolve here beside
    // the ones above. Zenject builds non-lazy instances only after every binding is registered, so
    // where this call sits in the list does not change what can be resolved.
    CutsceneInstaller.Install(Container);

    Container.
      Bind<ItemDataManager>()
      .FromMethod(ItemDataManager.Inject)
      .AsSingle()
      .NonLazy();

    Container
      .BindInterfacesAndSelfTo<AreaLoader>()
      .AsSingle()
      .NonLazy();

    Container.Bind<LocatorLoader>().AsSingle().NonLazy();

    Container.Bind<SceneResourceHolder>().FromMethod(SceneResourceHolder.Inject).AsSingle().NonLazy();

    // No scope is given, so Zenject's default transient scope applies. An existing PromtOverlay is
    // searched for in the scene hierarchy on each injection; none is created here.
    Container.Bind<PromtOverlay>().FromComponentInHierarchy();
    Container.Bind<DialogManager>().FromMethod(DialogManager.Inject).AsSingle().NonLazy();
    
    Container.DeclareSignal<SkinSelectionSignal>();

    Container.DeclareSignal<NameEnterSignal>();

    Container.DeclareSignal<PetNameEnterSignal>();

    Container.DeclareSignal<CutsceneSignal>();

    Container.BindFactory<GameObject, GameObjectInjector.Factory>();

    Container.Bind<GameObjectInjector>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

    Container.Bind<SkinSelectionUIHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

    Container.Bind<UITweenHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

    // Without NonLazy, the AtlasManager component and its GameObject are made only when something
    // first requests it.
    Container.Bind<AtlasManager>().FromNewComponentOnNewGameObject().AsSingle();

    Container.Bind<ExtendedQuestManager>().FromMethod(ExtendedQuestManager.Inject).AsSingle().NonLazy();

    Container.Bind<ItemInteractionManager>().FromMethod(ItemInteractionManager.Inject).AsSingle().NonLazy();
  }
}
