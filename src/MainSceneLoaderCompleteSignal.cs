/*
 * Zenject signal without a payload, fired when MainSceneLoader finishes starting.
 */
using Zenject;

public class MainSceneLoaderCompleteSignal : Signal<MainSceneLoaderCompleteSignal>
{
}
