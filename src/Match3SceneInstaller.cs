using UnityEngine;
using Zenject;

/// <summary>
/// The match-3 scene binds its scene resource holder and its auto player.
/// </summary>
public class Match3SceneInstaller : MonoInstaller<Match3SceneInstaller>
{
  public override void InstallBindings()
  {
    Container.Bind<SceneResourceHolder>().FromMethod(SceneResourceHolder.Inject).AsSingle().NonLazy();
    Container.Bind<AutoPlayer>().FromComponentInHierarchy().AsSingle();
  }
}
