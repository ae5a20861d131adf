using System;

namespace com.calnero.quests
{
    /// <summary>
    /// One quest of the collection and the player's progress on it.
    /// </summary>
    [Serializable]
    public class Quest
    {
        public int id;
        public string name;

        [NonSerialized] public bool isAccepted;
        [NonSerialized] public bool isCompleted;
    }
}
