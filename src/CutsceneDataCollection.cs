/*
 * A ScriptableObject asset holding the list of cutscene data records.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutsceneDataCollection : ScriptableObject
{
    public List<CutsceneData> Cutscenes = new List<CutsceneData>();
}
