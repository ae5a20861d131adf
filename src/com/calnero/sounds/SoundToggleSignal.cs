using Zenject;

namespace com.calnero.sounds
{
    /// <summary>
    /// Fired with true to turn sound effects on, false to turn them off.
    /// </summary>
    public class SoundToggleSignal : Signal<SoundToggleSignal, bool>
    {
    }
}
