/*
 * Two-level lookup from level type and level number to the LevelInfo of the active test group,
 * built on LevelMapByNumber and LevelListByTestGroup.
 */
namespace Match3
{
    public class LevelMapByType
    {
        public System.Collections.Generic.Dictionary<LevelType, LevelMapByNumber> map = new System.Collections.Generic.Dictionary<LevelType, LevelMapByNumber>();

        public void Init()
        {
            // Replaces any earlier map, so after Init only Master and Test exist. Get(type) throws
            // KeyNotFoundException for any other type, and for every type before Init.
            this.map = new System.Collections.Generic.Dictionary<LevelType, LevelMapByNumber>();
            this.map.Add(LevelType.Master, new LevelMapByNumber());
            this.map.Add(LevelType.Test, new LevelMapByNumber());
        }

        public LevelMapByNumber Get(LevelType type)
        {
            return this.map[type];
        }

        public LevelInfo Get(LevelType type, int levelNo)
        {
            if (Get(type).Get(levelNo) != null)
            {
                return Get(type).Get(levelNo).GetActiveLevelInfo();
            }
            else
            {
                return null;
            }
        }
    }
}
