/*
 * Fills the main scene's container with single-instance managers, signal declarations, the
 * injector factory and the shared cutscene bindings. Instances come from a static Inject method, a
 * new component on its own GameObject, or plain construction. Of the AsSingle bindings here, only
 * AtlasManager is not marked NonLazy.
 */
using com.calnero.puzzlecafe;
using PuzzleCafe.Installer;
using UnityEngine;
using Zenject;

public class MainSceneInstaller : MonoInstaller<MainSceneInstaller>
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

    Container
      .Bind<SceneResourceHolder>()
      .FromMethod(SceneResourceHolder.Inject)
      .AsSingle()
      .NonLazy();

    Container.Bind<ItemInteractionManager>().FromMethod(ItemInteractionManager.Inject).AsSingle().NonLazy();

    // Adds the cutscene bindings to this container. Non-lazy instances are built only once every
    // binding is in, so moving this call does not change what the cutscene manager can resolve.
    CutsceneInstaller.Install(Container);

    Container
      .Bind<ItemDataManager>()
      .FromMethod(ItemDataManager.Inject)
      .AsSingle()
      .NonLazy();

    // AreaLoader is bound as itself and as each interface it implements, all to one instance. Any
    // Zenject lifecycle interface it implements is driven by the container.
    Container
      .BindInterfacesAndSelfTo<AreaLoader>()
      .AsSingle()
      .NonLazy();

    Container.Bind<LocatorLoader>().AsSingle().NonLazy();

    Container.Bind<DialogManager>().FromMethod(DialogManager.Inject).AsSingle().NonLazy();

    Container.DeclareSignal<SkinSelectionSignal>();

    Container.DeclareSignal<NameEnterSignal>();

    Container.DeclareSignal<PetNameEnterSignal>();

    Container.DeclareSignal<CutsceneSignal>();

    // Registers GameObjectInjector.Factory as a parameterless factory whose product type is
    // GameObject.
    Container.BindFactory<GameObject, GameObjectInjector.Factory>();

    Container.Bind<GameObjectInjector>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

    Container.Bind<SkinSelectionUIHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

    Container.Bind<UITweenHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();

    Container.Bind<ExtendedQuestManager>().FromMethod(ExtendedQuestManager.Inject).AsSingle().NonLazy();

    // Lazy: AtlasManager.Inject runs only when AtlasManager is first requested.
    Container.Bind<AtlasManager>().FromMethod(AtlasManager.Inject).AsSingle();

    Container.Bind<TaskIconProvider>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
    Container.Bind<AreaUnlockListener>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
  }
}
