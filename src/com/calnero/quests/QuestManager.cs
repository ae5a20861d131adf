using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using UnityEngine;

namespace com.calnero.quests
{
    /// <summary>
    /// Loads the quest collection and the player's saved progress on it (accepted and completed
    /// quest ids), and saves that progress as it changes.
    /// </summary>
    public class QuestManager : BaseManager<QuestManager>
    {
        private const string CollectionPath = "QuestCollection";
        private const string AcceptedKey = "Quests.Accepted";
        private const string CompletedKey = "Quests.Completed";

        public QuestCollection questCollection;

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override IEnumerator InitializeManager()
        {
            ReadCollection<QuestCollection>(CollectionPath, collection => questCollection = collection);

            while (IsWaitingAnyAsset())
                yield return null;

            List<int> accepted = LoadIds(AcceptedKey);
            List<int> completed = LoadIds(CompletedKey);
            foreach (Quest quest in questCollection.quests)
            {
                quest.isAccepted = accepted.Contains(quest.id);
                quest.isCompleted = completed.Contains(quest.id);
            }

            SetManagerReady();
        }

        public void AcceptQuest(Quest quest)
        {
            quest.isAccepted = true;
            SaveIds(AcceptedKey, q => q.isAccepted);
        }

        public void CompleteQuest(Quest quest)
        {
            quest.isCompleted = true;
            SaveIds(CompletedKey, q => q.isCompleted);
        }

        private static List<int> LoadIds(string key)
        {
            return PlayerPrefs.GetString(key, "").Split(',').Where(s => s != "").Select(int.Parse).ToList();
        }

        private void SaveIds(string key, System.Func<Quest, bool> predicate)
        {
            PlayerPrefs.SetString(key, string.Join(",", questCollection.quests.Where(predicate).Select(q => q.id)));
        }
    }
}
