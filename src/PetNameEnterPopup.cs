using FluxCore.DataGenerator;
using Zenject;

/// <summary>
/// Asks the pet's name, kept with the player's common data and told through PetNameEnterSignal.
/// </summary>
public class PetNameEnterPopup : NameEnterPopup
{
    [Inject] private PetNameEnterSignal _petNameEnterSignal;

    protected override void Keep(FluxCommonData data, string name)
    {
        data.PetName = name;
    }

    protected override void Tell(string name)
    {
        _petNameEnterSignal.Fire(name);
    }
}
