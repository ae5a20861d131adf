using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// What a spawn point brings next: its pattern's items in order, round and round, or one at random.
    /// </summary>
    public class SpawnPatternModel
    {
        public SpawnPatternType type;
        public List<SpawnPatternItem> patternItems;
        public bool isImmediateSpawnAvailable;
        public bool isGenerator;

        private int _next;

        public SpawnPatternModel(SpawnPatternData data)
        {
            type = data.type;
            patternItems = data.patternItems;
            isImmediateSpawnAvailable = data.isImmediateSpawnAvailable;
            isGenerator = data.isGenerator;
        }

        /// <summary>
        /// The next item; a random colour when the pattern is empty.
        /// </summary>
        public SpawnPatternItem PopItem()
        {
            if (patternItems.Count == 0)
            {
                return new SpawnPatternItem { dropType = DropType.RandomColor };
            }

            if (type == SpawnPatternType.Random)
            {
                return patternItems[UnityEngine.Random.Range(0, patternItems.Count)];
            }

            SpawnPatternItem item = patternItems[_next];
            _next = (_next + 1) % patternItems.Count;
            return item;
        }
    }
}
