/*
 * Opens the pet name popup and waits for the name-entered signal. The handler unsubscribes itself
 * before completing, so it acts once per Start, and the entered name is not used.
 */
using FluxCore;
using FluxCore.DataGenerator;
using RSG;
using UnityEngine;
using Zenject;

public class PetNameEnter : CutsceneCommand
{
    [Inject] private PetNameEnterSignal _petNameEnterSignal;
    [Inject] private PopupManager _popupManager;

    public override void Start()
    {
        base.Start();

        _popupManager.Show<PetNameEnterPopup>(new PetNameEnterPopupData("PetNameEnterPopup"));
        _petNameEnterSignal.Listen(OnNameEnterCompleted);
    }

    private void OnNameEnterCompleted(string name)
    {
        _petNameEnterSignal.Unlisten(OnNameEnterCompleted);
        Complete();
    }
}
