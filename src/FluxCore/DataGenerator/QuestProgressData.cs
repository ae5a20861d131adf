using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The quests the player has accepted and completed, kept under the key "Quests".
    /// </summary>
    public class QuestProgressData : SerializableData
    {
        public List<int> Accepted = new List<int>();
        public List<int> Completed = new List<int>();
    }
}
