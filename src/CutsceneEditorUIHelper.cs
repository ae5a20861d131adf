/*
 * Returns the index of the first option whose text equals value, or the option count when none
 * matches.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutsceneEditorUIHelper 
{
    public static int GetDropdownIndex(Dropdown dropdown, string value)
    {
        int index = 0;
        foreach(Dropdown.OptionData option in dropdown.options)
        {
            if(option.text == value)
                break;
            ++index;
        }
        return index;
    }    
}
