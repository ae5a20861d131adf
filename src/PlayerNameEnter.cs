/*
 * Opens the player name popup and completes on the first name-entered signal, removing its
 * listener before completing. The entered name itself is not used.
 */
using FluxCore;
using FluxCore.DataGenerator;
using RSG;
using UnityEngine;
using Zenject;

public class PlayerNameEnter : CutsceneCommand
{
    [Inject] private NameEnterSignal _nameEnterSignal;
    [Inject] private PopupManager _popupManager;

    public override void Start()
    {
        base.Start();

        _popupManager.Show<NameEnterPopup>(new NameEnterPopupData("NameEnterPopup"));
        _nameEnterSignal.Listen(OnNameEnterCompleted);
    }

    private void OnNameEnterCompleted(string name)
    {
        _nameEnterSignal.Unlisten(OnNameEnterCompleted);
        Complete();
    }
}
