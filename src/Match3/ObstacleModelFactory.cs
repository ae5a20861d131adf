using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// Makes an obstacle's model from the rules of its family; a layer's durability is its number and
    /// a hit takes it down one layer.
    /// </summary>
    public static class ObstacleModelFactory
    {
        private static readonly TriggerSource[] Blast = { TriggerSource.Neighbor, TriggerSource.PowerUp, TriggerSource.Explosion };
        private static readonly TriggerSource[] OnTop = { TriggerSource.Match, TriggerSource.Merge, TriggerSource.PowerUp, TriggerSource.Explosion };

        /// <summary>
        /// The families: boxes and their kind sit on an empty square and break from blasts next to
        /// them; chains, honey and jam hold the drop under them, chains letting it match; biscuits
        /// lie under the drop; coconuts, ice cubes and ice creams fall like drops.
        /// </summary>
        private static readonly Dictionary<string, System.Action<ObstacleModel>> Families = new Dictionary<string, System.Action<ObstacleModel>>
        {
            { "Box", o => Cover(o, 10) },
            { "Stone", o => Cover(o, 10) },
            { "Candle", o => Cover(o, 10) },
            { "Barrel", o => Cover(o, 10) },
            { "BreadsterSingle", o => Cover(o, 10) },
            { "BreadsterDouble", o => Cover(o, 10) },
            { "Chain", o => { Hold(o, 20); o.allowMatch = true; o.allowRainbowSelection = true; } },
            { "Honey", o => Hold(o, 30) },
            { "Jam", o => Hold(o, 30) },
            { "Biscuit", o => { o.priority = 5; o.allowMatch = true; o.isMovable = true; o.isSwapable = true; o.allowRainbowSelection = true; o.triggerSources.AddRange(OnTop); } },
            { "Carpet", o => { o.priority = -1; o.allowMatch = true; o.isMovable = true; o.isSwapable = true; o.allowRainbowSelection = true; } },
            { "Coconut", o => Fall(o) },
            { "IceCube", o => Fall(o) },
            { "IceCream", o => Fall(o) },
            { "Wall", o => { o.priority = -1; o.allowMatch = true; o.isMovable = true; o.isSwapable = true; o.triggerSources.AddRange(Blast); } },
        };

        public static ObstacleModel Create(ObstacleType type, SquarePosition position)
        {
            ObstacleModel obstacle = new ObstacleModel
            {
                type = type,
                position = position,
                durability = type.GetLayer(),
                decreasedType = type.WithLayer(type.GetLayer() - 1)
            };
            string family = type.GetFamily();
            foreach (KeyValuePair<string, System.Action<ObstacleModel>> rule in Families)
            {
                if (family.StartsWith(rule.Key))
                {
                    rule.Value(obstacle);
                    break;
                }
            }
            return obstacle;
        }

        private static void Cover(ObstacleModel obstacle, int priority)
        {
            obstacle.priority = priority;
            obstacle.hideDrop = true;
            obstacle.blockFirework = true;
            obstacle.isStatic = true;
            obstacle.triggerSources.AddRange(Blast);
        }

        private static void Hold(ObstacleModel obstacle, int priority)
        {
            obstacle.priority = priority;
            obstacle.haltDropAnimation = true;
            obstacle.isStatic = true;
            obstacle.triggerSources.AddRange(OnTop);
            obstacle.triggerSources.Add(TriggerSource.Neighbor);
        }

        private static void Fall(ObstacleModel obstacle)
        {
            obstacle.priority = 10;
            obstacle.hideDrop = true;
            obstacle.blockFirework = true;
            obstacle.isMovable = true;
            obstacle.triggerSources.AddRange(Blast);
        }
    }
}
