/*
 * A Zenject signal with no payload that LoadingManager and Preloader listen to for scene
 * readiness.
 */
using Zenject;

public class SceneReadySignal : Signal<SceneReadySignal>
{

}
