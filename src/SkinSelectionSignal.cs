using Zenject;

/// <summary>
/// Fired with (in selection mode, cutscene running) when skin selection starts and ends.
/// </summary>
public class SkinSelectionSignal : Signal<SkinSelectionSignal, bool, bool>
{
}
