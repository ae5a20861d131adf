using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;

/// <summary>
/// An episode of the story and what completing it rewards.
/// </summary>
[Serializable]
public class EpisodeData
{
    public int id;
    public string name;
    public List<ExchangeData> rewards = new List<ExchangeData>();
}
