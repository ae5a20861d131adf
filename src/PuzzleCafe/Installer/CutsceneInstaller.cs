/*
 * Adds cutscene support to whichever container installs it. It binds a single, eagerly built
 * CutsceneManager, a factory that makes a CutsceneCommand from a string, and a transient binding
 * for each concrete command type. Both scene installers call it through Install, so these bindings
 * live in each scene's container. They can therefore take that scene's services as dependencies.
 */
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer
{
  public class CutsceneInstaller : Installer<CutsceneInstaller>
  {
    public override void InstallBindings()
    {
      Container.Bind<CutsceneManager>().FromMethod(CutsceneManager.Inject).AsSingle().NonLazy();

      // Callers create commands through CutsceneCommand.Factory by passing one string. How that
      // string selects or configures the command is left to the factory and CutsceneCommand.
      Container.BindFactory<string, CutsceneCommand, CutsceneCommand.Factory>();

      // Each command type is transient, so every request yields a fresh instance and no command
      // state carries over between uses. NonLazy also makes the container build one of each at
      // startup, so a constructor that cannot be satisfied fails when the scene loads, not in the
      // middle of a cutscene. A new command type needs a line here to be resolvable from the
      // container.
      Container.Bind<CameraToPoint>().FromNew().AsTransient().NonLazy();
      Container.Bind<CameraZoomTo>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterCreateAndSet>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterDestroy>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterLookAt>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterWalkTo>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterCustomWalkTo>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterWalkToWithCamera>().FromNew().AsTransient().NonLazy();
      Container.Bind<StartDialog>().FromNew().AsTransient().NonLazy();
      Container.Bind<StartMatch3>().FromNew().AsTransient().NonLazy();
      Container.Bind<StartSkinSelection>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterWave>().FromNew().AsTransient().NonLazy();
      Container.Bind<StartSkinSetSelection>().FromNew().AsTransient().NonLazy();
      Container.Bind<NewTaskIntroduce>().FromNew().AsTransient().NonLazy();
      Container.Bind<PlayerNameEnter>().FromNew().AsTransient().NonLazy();
      Container.Bind<PetNameEnter>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterPlayAnimation>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterRotate>().FromNew().AsTransient().NonLazy();
      Container.Bind<SomeTimeLaterTransition>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterSetDialogAnimation>().FromNew().AsTransient().NonLazy();
      Container.Bind<StartFoodUnlockProcess>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterSit>().FromNew().AsTransient().NonLazy();
      Container.Bind<PlayCustomMapAnimation>().FromNew().AsTransient().NonLazy();
      Container.Bind<CutsceneWait>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterSpeechBalloon>().FromNew().AsTransient().NonLazy();
      Container.Bind<SpawnCustomer>().FromNew().AsTransient().NonLazy();
      Container.Bind<SubCutscene>().FromNew().AsTransient().NonLazy();
      Container.Bind<SetItemVisualState>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterKeepAfterCutscene>().FromNew().AsTransient().NonLazy();
      Container.Bind<FoodUnlock>().FromNew().AsTransient().NonLazy();
      Container.Bind<CharacterUnlock>().FromNew().AsTransient().NonLazy();
    }
  }
}
