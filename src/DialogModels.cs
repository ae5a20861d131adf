/*
 * Holds the data for a dialog. A Dialog holds its speeches; each Speech holds its text key,
 * speaking side, background and speakers; and each Speaker holds the names used to pick its
 * sprite, label and emotion.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class Dialog
{
    public string id;
    public List<Speech> speechs = new List<Speech>();
}

[System.Serializable]
public class Speech : ISerializationCallbackReceiver
{
    public int order;
    public string text;
    public Side side;
    public bool IsPhoneActive;
    public string BackgroundName;

    /// <summary>
    /// The JSON "speakers" array fills this list, while the dictionary below is skipped by the
    /// serializer and rebuilt from the list.
    /// </summary>
    [JsonProperty("speakers")]
    public List<Speaker> speakersList = new List<Speaker>();

    [JsonIgnore]
    public Dictionary<Side, Speaker> speakers = new Dictionary<Side, Speaker>();

    /// <summary>
    /// Throws KeyNotFoundException when no speaker for the speaking side is in the dictionary.
    /// </summary>
    public string GetActiveSpeaker()
    {
        return speakers[side].speakerId;
    }

    public void OnBeforeSerialize()
    {
        
    }

    /// <summary>
    /// Unity calls this after deserializing the object. A later list entry with the same side
    /// overwrites an earlier one; for example, two Left speakers leave only the second.
    /// </summary>
    public void OnAfterDeserialize()
    {
        foreach (var item in speakersList)
        {
            speakers[item.side] = item;
        }
    }
}

[System.Serializable]
public class Speaker
{
    public string speakerName;
    public string spriteName;
    public string speakerId;
    public string emotionPrefabName;
    public Side side;
}
