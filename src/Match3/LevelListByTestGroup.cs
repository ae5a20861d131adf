/*
 * Holds the variants of one level number and picks the one meant for the active test group.
 */
using System.Collections.Generic;

namespace Match3
{
    public class LevelListByTestGroup
    {
        public List<LevelInfo> list = new List<LevelInfo>();

        public void Add(LevelInfo levelInfo)
        {
            this.list.Add(levelInfo);
        }

        public LevelInfo GetActiveLevelInfo()
        {
            TestGroup activeGroup = TestGroupUtility.GetActiveTestGroup();
            foreach (LevelInfo item in this.list)
            {
                // The first match in list order wins. If the active group is zero, HasFlag returns
                // true for every item.
                if (item.testGroup.HasFlag(activeGroup))
                {
                    return item;
                }
            }
            return null;
        }
    }
}
