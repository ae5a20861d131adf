using Zenject;

namespace com.calnero.sounds
{
    /// <summary>
    /// Fired with true to turn music on, false to turn it off.
    /// </summary>
    public class MusicToggleSignal : Signal<MusicToggleSignal, bool>
    {
    }
}
