using System.Linq;
using FluxCore;

namespace Match3
{
    /// <summary>
    /// The player's test group, the same for a player on every start: drawn from the player's id.
    /// </summary>
    public static class TestGroupUtility
    {
        public static TestGroup GetActiveTestGroup()
        {
            string uid = SingletonComponent<FluxManager>.Instance != null ? SingletonComponent<FluxManager>.Instance.GetFluxAppUID() : null;
            int index = string.IsNullOrEmpty(uid) ? 0 : uid.Sum(c => c) % 4;
            return (TestGroup) (1 << index);
        }

        /// <summary>
        /// The groups a level's group text names ("A", "BD", "ABCD"...).
        /// </summary>
        public static TestGroup Parse(string group)
        {
            TestGroup result = TestGroup.None;
            foreach (char c in group ?? "ABCD")
            {
                TestGroup one;
                if (System.Enum.TryParse(c.ToString(), out one))
                {
                    result |= one;
                }
            }
            return result == TestGroup.None ? TestGroup.ABCD : result;
        }
    }
}
