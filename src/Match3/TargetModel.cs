namespace Match3
{
    /// <summary>
    /// One of the level's targets: how many of it are collected and how many are asked.
    /// </summary>
    public class TargetModel
    {
        public TargetType targetType;
        public int goal;
        public int current;

        /// <summary>
        /// Collected ones not yet shown: they are counted when their tween lands.
        /// </summary>
        public int commits;

        public TargetModel(TargetType targetType, int goal)
        {
            this.targetType = targetType;
            this.goal = goal;
        }

        public bool IsComplete()
        {
            return current >= goal;
        }
    }
}
