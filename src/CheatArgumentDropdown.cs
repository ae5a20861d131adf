/*
 * Cheat argument with a list of options; GetSelected returns the chosen option text, or null when
 * Selected is negative.
 */
using System.Collections.Generic;

public class CheatArgumentDropdown : CheatArgumentBase {

    public List<string> Options;
    public int Selected; //Selected Option
    public int Default;

    public string GetSelected() {

        return Selected >= 0 ? Options[Selected] : null;

    }
}
