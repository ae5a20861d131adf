using Zenject;

/// <summary>
/// Fired with the pet's name once it is entered.
/// </summary>
public class PetNameEnterSignal : Signal<PetNameEnterSignal, string>
{
}
