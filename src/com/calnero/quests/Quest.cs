using System;

namespace com.calnero.quests
{
    /// <summary>
    /// One quest of the collection.
    /// </summary>
    [Serializable]
    public class Quest
    {
        public int id;
        public string name;
    }
}
