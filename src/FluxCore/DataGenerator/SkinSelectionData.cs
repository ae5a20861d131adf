using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player's skins, kept under the key "Skins": the chosen skin and the unlocked skins by item id.
    /// </summary>
    public class SkinSelectionData : SerializableData
    {
        public Dictionary<int, int> Selected = new Dictionary<int, int>();
        public Dictionary<int, List<int>> Unlocked = new Dictionary<int, List<int>>();
    }
}
