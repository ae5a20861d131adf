/*
 * Cheat that closes the cheat popup and opens IntroPopup in its place; it takes no arguments.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatIntro : BaseCheat {

    [Inject] private PopupManager _popupManager;

    public override void ApplyCheat() {

        _popupManager.Hide<CheatPopup>();
        _popupManager.Show<IntroPopup>();

    }

    public override void Prepare() {

    }
}
