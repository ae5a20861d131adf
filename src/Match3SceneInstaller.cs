using UnityEngine;
using Zenject;

/// <summary>
/// The match-3 scene only needs the scene resource holder bound.
/// </summary>
public class Match3SceneInstaller : MonoInstaller<Match3SceneInstaller>
{
  public override void InstallBindings()
  {
    Container.Bind<SceneResourceHolder>().FromMethod(SceneResourceHolder.Inject).AsSingle().NonLazy();
  }
}
