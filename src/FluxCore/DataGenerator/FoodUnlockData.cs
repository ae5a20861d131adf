using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The dishes the player has unlocked, kept under the key "Foods".
    /// </summary>
    public class FoodUnlockData : SerializableData
    {
        public List<int> Unlocked = new List<int>();
    }
}
