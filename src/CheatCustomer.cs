/*
 * Cheat with an injected CustomerManager whose Prepare and ApplyCheat have empty bodies.
 */
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatCustomer : BaseCheat {

    [Inject] private CustomerManager customerManager;

    public override void Prepare() {

    }

    public override void ApplyCheat() {

    }
}
