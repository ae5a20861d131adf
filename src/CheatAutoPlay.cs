/*
 * Cheat that closes the cheat popup and then starts the injected AutoPlayer; Prepare registers no
 * arguments.
 */
using UnityEngine;
using Zenject;
using com.calnero.managers;
using com.calnero.managers.cheatManager;

public class CheatAutoPlay : BaseCheat {

    [Inject] private PopupManager _popupManager;
    [Inject] private AutoPlayer _autoPlayer;

    public override void ApplyCheat() {

        _popupManager.Hide<CheatPopup>();

        _autoPlayer.Run();

    }

    public override void Prepare() {

    }
}
