/*
 * A serializable cutscene record made of metadata strings plus an ordered list of command data
 * that CutsceneManager turns into commands. Type defaults to "master" and status to "1"; the other
 * text fields default to empty.
 */
using System.Collections.Generic;

[System.Serializable]
public class CutsceneData
{
    public int id;
    public string name;
    public string owner = "jdoe";
    public string type = "master";
    public string episode = string.Empty;
    public string items = string.Empty;
	public string task = string.Empty;
	public string comment = string.Empty;
    public string note = string.Empty;
    public string status = "1";
    public List<CutsceneCommandData> data = new List<CutsceneCommandData>();

    public CutsceneData() { }

    public CutsceneData(int id, string name, string owner, string type, string episode, string items = "", string task = "", string comment = "", string note = "")
    {
        this.id = id;
        this.name = name;
        this.owner = owner;
        this.type = type;
        this.episode = episode;
        this.items = items;
        this.task = task;
        this.comment = comment;
        this.note = note;
    }

    /// <summary>
    /// Same as the constructor above but leaves id at its default 0.
    /// </summary>
    public CutsceneData(string name, string owner, string type, string episode, string items = "", string task = "", string comment = "", string note = "")
    {
        this.name = name;
        this.owner = owner;
        this.type = type;
        this.episode = episode;
        this.items = items;
        this.task = task;
        this.comment = comment;
        this.note = note;
    }

    /// <summary>
    /// Returns the name, so Debug.Log on a record prints that name.
    /// </summary>
    public override string ToString ()
    {
        return name;
    }
}
