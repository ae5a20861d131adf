/*
 * Maps level numbers to their test-group variant lists. Prepare creates an empty list for a number
 * only once, and Get returns null for a number that was never prepared.
 */
using System.Collections.Generic;

namespace Match3
{
    public class LevelMapByNumber
    {
        public Dictionary<int, LevelListByTestGroup> map = new Dictionary<int, LevelListByTestGroup>();

        public void Prepare(int levelNumber)
        {
            if (!map.ContainsKey(levelNumber))
            {
                map.Add(levelNumber, new LevelListByTestGroup());
            }
        }

        public LevelListByTestGroup Get(int levelNumber)
        {
            if (map.ContainsKey(levelNumber))
            {
                return map[levelNumber];
            }
            else
            {
                return null;
            }
        }
    }
}
