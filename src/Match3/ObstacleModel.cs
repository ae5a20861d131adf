using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// An obstacle on a square, at one of its layers: what hits it, what it becomes when hit (None when
    /// it breaks), and how it lets the drop under it and the player's moves through.
    /// </summary>
    public class ObstacleModel
    {
        public ObstacleType type;
        public ObstacleType decreasedType;
        public SquarePosition position;
        public int durability;
        public int priority;
        public bool allowMatch;
        public bool allowRainbowSelection;
        public bool blockFirework;
        public bool hideDrop;
        public bool haltDropAnimation;
        public bool haltAnimationWhenNotPrior;
        public bool isMovable;
        public bool isSwapable;
        public bool isStatic;
        public List<TriggerSource> triggerSources = new List<TriggerSource>();

        public bool CheckTriggerSource(TriggerSource source)
        {
            return triggerSources.Contains(source);
        }

        public override string ToString()
        {
            return type + " " + position;
        }
    }
}
