/*
 * Holds one cutscene step's id, command name, requirement ids and string parameters, with typed
 * readers and writers over the parameter map. Floats are parsed, and object values written, with
 * the invariant culture, so stored text reads back the same on any device locale.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CutsceneCommandData
{
    public int id;
    public string commandName;

    public List<int> requirements = new List<int>();

    public StringStringDictionary parameters = new StringStringDictionary();

    public CutsceneCommandData()
    {
    }

    /// <summary>
    /// The copy takes the name and a fresh copy of each parameter. Its id is set to -1, and its
    /// requirements list stays the empty one from the field initializer.
    /// </summary>
    public CutsceneCommandData(CutsceneCommandData from)
    {
        id = -1;
        commandName = from.commandName;
        parameters = new StringStringDictionary();

        foreach (KeyValuePair<string, string> valuePair in from.parameters)
        {
            parameters.Add(valuePair.Key, valuePair.Value);
        }
    }

    public bool HasParam(string key)
    {
        return parameters.ContainsKey(key);
    }

    public string GetParam(string key)
    {
        return parameters[key];
    }

    public bool GetBoolParam(string key)
    {
        return Boolean.Parse(parameters[key]);
    }

    public int GetIntParam(string key)
    {
        return Int32.Parse(parameters[key]);
    }

    public float GetFloatParam(string key)
    {
        // With the invariant culture, "1.5" parses as 1.5 even on a locale that writes decimals
        // with a comma.
        return Single.Parse(parameters[key], System.Globalization.CultureInfo.InvariantCulture);
    }

    public void AddParam(string key, string value)
    {
        parameters.Add(key, value);
    }

    public void AddParam(string key, object value)
    {
        parameters.Add(key, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    }

    public void RemoveParam(string key)
    {
        parameters.Remove(key);
    }

    public override string ToString()
    {
        // For id 3, name "CutsceneWait" and Duration "2" this yields "(3) CutsceneWait :
        // k:Duration v:2", with newlines removed from values.
        string s = "(" + id + ") " + commandName + " : ";

        foreach (KeyValuePair<string, string> valuePair in parameters)
        {
            s += " k:" + valuePair.Key + " v:" + valuePair.Value.Replace("\n", string.Empty);
        }

        return s;
    }

    public List<int> GetRequirementList()
    {
        return requirements;
    }
}
