/*
 * Cheat that toggles DialogDebugTitle.Active: Prepare seeds TitleEnable with the current state,
 * and ApplyCheat writes it back.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;

public class CheatDialog : BaseCheat {

    public override void ApplyCheat() {
        DialogDebugTitle.Active = CheatArgumentHelper.GetBoolArgument(this, "TitleEnable").Value;
    }

    public override void Prepare() {
        CheatArgumentHelper.SetBoolArgument(this, "TitleEnable", DialogDebugTitle.Active);
    }
}
