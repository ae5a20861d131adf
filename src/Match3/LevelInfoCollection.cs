/*
 * Serializable list of level metadata entries with an update time and version code.
 */
using System.Collections.Generic;

namespace Match3
{
    [System.Serializable]
    public class LevelInfoCollection
    {
        public long updateTime;
        public int versionCode;
        public List<LevelInfo> levelInfos = new List<LevelInfo>();
    }
}
