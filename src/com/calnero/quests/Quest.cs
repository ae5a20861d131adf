using System;

namespace com.calnero.quests
{
    /// <summary>
    /// One quest of the collection: its episode and area, the stars it costs, the cutscene played when
    /// it is accepted and the one played when it is completed. The player's progress is set on it at
    /// start.
    /// </summary>
    [Serializable]
    public class Quest
    {
        public int id;
        public string name;
        public int episode;
        public int area;
        public int stars;
        public string cutscene;
        public string completeCutscene;

        [NonSerialized]
        public bool isAccepted;

        [NonSerialized]
        public bool isCompleted;
    }
}
