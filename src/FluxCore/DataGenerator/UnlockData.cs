using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player's unlocks, kept under the key "Unlocks" as "type:id".
    /// </summary>
    public class UnlockData : SerializableData
    {
        public List<string> Unlocked = new List<string>();
    }
}
