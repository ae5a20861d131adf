/*
 * Registers cross-cutting services into whichever container installs it, including inventory,
 * exchange, localization, sound, notifications, payments and quests. Most are single instances
 * created eagerly through a static Inject method. Language, sound and music toggle signals are
 * declared beside the managers, and two interfaces are mapped to concrete classes.
 */
using com.calnero.core.objective;
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.puzzlecafe;
using com.calnero.quests;
using com.calnero.requirements;
using com.calnero.sounds;
using com.calnero.tracer;
using FluxCore;
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer
{
  public class TorrerenInstaller : Installer<TorrerenInstaller>
  {
    public override void InstallBindings()
    {
      Container.Bind<InventoryManager>().FromMethod(InventoryManager.Inject).AsSingle().NonLazy();
      Container.Bind<ExchangeManager>().FromMethod(ExchangeManager.Inject).AsSingle().NonLazy();
      Container.Bind<GameConfigurationManager>().FromMethod(GameConfigurationManager.Inject).AsSingle().NonLazy();
      Container.Bind<SocialApiManager>().FromMethod(SocialApiManager.Inject).AsSingle().NonLazy();
      Container.Bind<TimeManager>().FromMethod(TimeManager.Inject).AsSingle().NonLazy();

      // Localization Manager
      Container
        .DeclareSignal<LanguageChangedSignal>();

      Container
        .Bind<LocalizationManager>()
        .FromMethod(LocalizationManager.Inject)
        .AsSingle()
        .NonLazy();

      // Sound Manager
      Container.DeclareSignal<SoundToggleSignal>();
      Container.DeclareSignal<MusicToggleSignal>();

      Container.Bind<SoundManager>().FromMethod(SoundManager.Inject).AsSingle().NonLazy();

      // Notification Manager
      Container.Bind<NotificationManager>().FromMethod(NotificationManager.Inject).AsSingle().NonLazy();

      // Payment Manager
      Container.Bind<IPaymentHandler>().To<PaymentHandler>().AsSingle();
      // Built eagerly through FluxPaymentManager.Inject. The IPaymentHandler binding above maps to
      // one PaymentHandler, which is created only on demand.
      Container.Bind<FluxPaymentManager>().FromMethod(FluxPaymentManager.Inject).AsSingle().NonLazy();

      // QuestManager
      Container.Bind<TaskTypeService>().FromMethod(TaskTypeService.Inject).AsSingle().NonLazy();
      Container.Bind<TaskTraceService>().FromMethod(TaskTraceService.Inject).AsSingle().NonLazy();
      // QuestManager has no NonLazy, so unlike the services above it is created only when
      // something first requests it.
      Container.Bind<QuestManager>().FromMethod(QuestManager.Inject).AsSingle();
      // Every request for IRequirementController receives the same RequirementController, created
      // on first use.
      Container.Bind<IRequirementController>().To<RequirementController>().AsSingle();
    }
  }
}
