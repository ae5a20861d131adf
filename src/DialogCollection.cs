using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All dialogs, as the "Dialogues" data holds them.
/// </summary>
public class DialogCollection : ScriptableObject
{
    public List<Dialog> dialogs = new List<Dialog>();

    /// <summary>
    /// Null when no dialog has that id.
    /// </summary>
    public Dialog GetDialogById(string id)
    {
        return dialogs.Find(d => d.id == id);
    }
}
