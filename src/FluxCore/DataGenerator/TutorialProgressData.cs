using System.Collections.Generic;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The tutorials the player has completed, kept under the key "Tutorials".
    /// </summary>
    public class TutorialProgressData : SerializableData
    {
        public List<string> Completed = new List<string>();
    }
}
