/*
 * Serializable metadata for one level entry. testGroup is excluded from serialization and must be
 * set after loading.
 */
namespace Match3
{
    [System.Serializable]
    public class LevelInfo
    {
        public int id;
        public int levelNo;
        public LevelType type;
        public string owner;
        public string name;
        public string group;
        public int status;
        public LevelDifficultyType difficultyType;
        [System.NonSerialized] public TestGroup testGroup;
    }
}
