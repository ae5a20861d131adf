using System.Collections.Generic;
using UnityEngine;

namespace com.calnero.quests
{
    /// <summary>
    /// All quests of the game, in the order they are given, and their episodes.
    /// </summary>
    public class QuestCollection : ScriptableObject
    {
        public List<Quest> quests = new List<Quest>();
        public List<EpisodeData> episodes = new List<EpisodeData>();

        /// <summary>
        /// Null when no quest has that id.
        /// </summary>
        public Quest FindQuestById(int id)
        {
            return quests.Find(q => q.id == id);
        }
    }
}
