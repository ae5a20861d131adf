/*
 * Serializable description of one spawn pattern: its type, its list of items, and flags for
 * immediate spawning and generator use.
 */
using System;
using System.Collections.Generic;

namespace Match3
{
    [Serializable]
    public class SpawnPatternData
    {
        public SpawnPatternType type;
        public List<SpawnPatternItem> patternItems = new List<SpawnPatternItem>();
        public bool isImmediateSpawnAvailable;
        public bool isGenerator;

        public SpawnPatternData()
        {
        }
    }
}
