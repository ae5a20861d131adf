using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Writes data as JSON files in the data folder, named after the data.
/// </summary>
public static class JsonSupport
{
    public static string Save(string name, object data, bool indented)
    {
        string path = Path.Combine(Application.persistentDataPath, name + ".json");
        File.WriteAllText(path, JsonConvert.SerializeObject(data, indented ? Formatting.Indented : Formatting.None));
        Debug.Log("JsonSupport saved " + path);
        return path;
    }
}
