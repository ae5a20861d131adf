/*
 * Cheat argument that carries a Callback action for a button entry.
 */
using System;

public class CheatArgumentButton : CheatArgumentBase {

    public Action Callback;

}
