using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using FluxCore.DataGenerator;
using RSG;
using UnityEngine;
using Zenject;

/// <summary>
/// The home scene's quests: the player's progress on the quest collection, kept with the player's
/// data. One quest is active at a time; accepting one plays its cutscene, completing one spends its
/// stars, plays its completion cutscene and tells when its area or episode is done.
/// </summary>
public class ExtendedQuestManager : BaseManager<ExtendedQuestManager>
{
    private const string DataKey = "Quests";
    private const int QuestCompleteReasonId = 100030;

    [Inject] private QuestManager _questManager;
    [Inject] private DataManager _dataManager;
    [Inject] private InventoryManager _inventoryManager;
    [Inject] private CutsceneManager _cutsceneManager;

    public event Action<EpisodeData, ActiveQuest> OnAreaComplete;
    public event Action<EpisodeData, ActiveQuest> OnEpisodeComplete;

    protected override bool IsPersistent
    {
        get { return false; }
    }

    protected override IEnumerator InitializeManager()
    {
        yield return new WaitUntil(() => _questManager.IsReady() && _dataManager.IsReady());
        QuestProgressData data = Data;
        foreach (Quest quest in Quests)
        {
            quest.isAccepted = data.Accepted.Contains(quest.id);
            quest.isCompleted = data.Completed.Contains(quest.id);
        }

        SetManagerReady();
    }

    private List<Quest> Quests
    {
        get { return _questManager.questCollection.quests; }
    }

    private QuestProgressData Data
    {
        get { return _dataManager.GetFluxData<QuestProgressData>(DataKey); }
    }

    public List<ActiveQuest> GetActiveQuests(QuestStateType state)
    {
        return Quests.Where(q => q.isAccepted).Select(q => new ActiveQuest(q)).Where(q => q.state == state).ToList();
    }

    /// <summary>
    /// Accepts the next quest in order when none is active, and plays its cutscene; false when there
    /// was one already or none is left.
    /// </summary>
    public bool ActivateNextQuest()
    {
        Quest next = Quests.FirstOrDefault(q => !q.isCompleted);
        if (next == null || next.isAccepted)
        {
            return false;
        }

        next.isAccepted = true;
        QuestProgressData data = Data;
        data.Accepted.Add(next.id);
        _dataManager.SyncFluxData(DataKey, data, false);
        if (!string.IsNullOrEmpty(next.cutscene))
        {
            _cutsceneManager.PlayCutsceneByName(next.cutscene);
        }

        return true;
    }

    /// <summary>
    /// The cutscenes the player has seen by the time the quest is given, in order: those of the
    /// quests before it, accepted and completed, and the quest's own when includeQuest.
    /// </summary>
    public List<Cutscene> GetBackTraceCutScenes(int questId, bool includeQuest)
    {
        List<string> names = new List<string>();
        foreach (Quest quest in Quests)
        {
            if (quest.id == questId)
            {
                if (includeQuest)
                {
                    names.Add(quest.cutscene);
                }
                break;
            }
            names.Add(quest.cutscene);
            names.Add(quest.completeCutscene);
        }

        return names.Where(n => !string.IsNullOrEmpty(n)).Select(_cutsceneManager.GetCutscene).Where(c => c != null).ToList();
    }

    /// <summary>
    /// Spends the quest's stars and completes it; false when the player has too few.
    /// </summary>
    public bool CompleteQuest(ActiveQuest activeQuest)
    {
        Quest quest = activeQuest.quest;
        if (quest.isCompleted || !_inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Star, -quest.stars), QuestCompleteReasonId, quest.id))
        {
            return false;
        }

        quest.isCompleted = true;
        activeQuest.state = QuestStateType.Completed;
        QuestProgressData data = Data;
        data.Completed.Add(quest.id);
        _dataManager.SyncFluxData(DataKey, data, false);

        EpisodeData episode = _questManager.questCollection.episodes.Find(e => e.id == quest.episode);
        bool areaDone = Quests.Where(q => q.area == quest.area).All(q => q.isCompleted);
        bool episodeDone = Quests.Where(q => q.episode == quest.episode).All(q => q.isCompleted);
        IPromise played = string.IsNullOrEmpty(quest.completeCutscene) ? Promise.Resolved() : _cutsceneManager.PlayCutsceneByName(quest.completeCutscene);
        played.Then(() =>
        {
            if (areaDone && OnAreaComplete != null)
            {
                OnAreaComplete(episode, activeQuest);
            }

            if (episodeDone && OnEpisodeComplete != null)
            {
                OnEpisodeComplete(episode, activeQuest);
            }
        });
        return true;
    }
}
