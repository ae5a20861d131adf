/*
 * Cheat whose single entry is a button that resets the social gift counters through
 * SocialInteractionManager; applying the cheat itself does nothing.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatGift : BaseCheat {

    [Inject] private SocialInteractionManager _socialInteractionManager;

    public override void Prepare() {
        
        CheatArgumentHelper.SetButtonArgument(this, "Clear Gift Counters", _socialInteractionManager.ResetGiftTempData);

    }

    public override void ApplyCheat() {

    }
}
