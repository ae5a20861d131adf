/*
 * Indexes monologues by name, and lets each one pick a sentence at random in proportion to its
 * integer weight. After Unity deserializes the collection, it fills the name dictionary and asks
 * every monologue to rebuild its running cumulative weights. Those weights must exist before
 * GetWeightedRandomSentence runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Monologue
{
    public int Id;
    public string Name;
    public string Type;

    public List<SentenceData> Sentences = new List<SentenceData>();

    private int _totalWeight;

    /// <summary>
    /// Monologue does not implement the Unity callback itself; MonologueCollection calls this.
    /// Until it runs, _totalWeight stays 0.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _totalWeight = 0;
        foreach (SentenceData sentence in Sentences)
        {
            _totalWeight += sentence.Weight; 
            // Example: weights 2, 5, 3 give cumulative 2, 7, 10, with a total of 10.
            sentence.CumulativeWeight = _totalWeight;
        }

        Sentences.Sort((x, y) =>
        {
            if (x.CumulativeWeight > y.CumulativeWeight)
                return 1;

            if (x.CumulativeWeight == y.CumulativeWeight)
                return 0;

            return -1;
        });
    }

    public SentenceData GetWeightedRandomSentence()
    {
        // The upper bound of the int Range is exclusive, so the draw falls in 1.._totalWeight. A
        // draw of 7 returns the second sentence above, and 8 returns the third.
        int randomWeight = UnityEngine.Random.Range(1, _totalWeight + 1);
        for (int i = 0; i < Sentences.Count; ++i)
        {
            if (randomWeight <= Sentences[i].CumulativeWeight)
            {
                return Sentences[i];
            }
        }

        // Reached when no cumulative weight covers the draw, such as when the total is 0. An empty
        // list makes this index -1 and throws.
        return Sentences[Sentences.Count-1];
    }

    public override string ToString()
    {
        return Name;
    }
}

[Serializable]
public class SentenceData
{
    public int Id;
    public string Text;
    public int Weight;

    /// <summary>
    /// This value is not saved, so it is rebuilt on every load.
    /// </summary>
    [NonSerialized]
    public int CumulativeWeight;
}

public class MonologueCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<Monologue> Monologues = new List<Monologue>();

    [NonSerialized]
    public Dictionary<string, Monologue> MonologuesDictionary = new Dictionary<string, Monologue>();

    public void OnAfterDeserialize()
    {
        // Clearing first keeps repeated deserialization from adding the same names twice.
        MonologuesDictionary.Clear();
        foreach (Monologue monologue in Monologues)
        {
            // Add throws on a duplicate or null Name.
            MonologuesDictionary.Add(monologue.Name, monologue);
            monologue.OnAfterDeserialize();
        }
    }

    public void OnBeforeSerialize()
    {
    }
}
