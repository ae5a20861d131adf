using Zenject;

/// <summary>
/// Fired with the player's name once it is entered.
/// </summary>
public class NameEnterSignal : Signal<NameEnterSignal, string>
{
}
