using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The colours a level's random drops are drawn from, and the extra ones that join them in
    /// additional drop mode.
    /// </summary>
    [Serializable]
    public class DropSet
    {
        private static readonly DropType[] Colors =
        {
            DropType.Color1, DropType.Color2, DropType.Color3, DropType.Color4, DropType.Color5, DropType.Color6
        };

        public List<DropType> dropTypes = new List<DropType>();
        public List<DropType> additionalDropTypes = new List<DropType>();

        public DropType GetRandomDropType(bool additional)
        {
            List<DropType> types = additional ? dropTypes.Concat(additionalDropTypes).ToList() : dropTypes;
            return types[UnityEngine.Random.Range(0, types.Count)];
        }

        /// <summary>
        /// This set without the given type.
        /// </summary>
        public DropSet GetSubDropSet(DropType without)
        {
            return new DropSet { dropTypes = dropTypes.Where(t => t != without).ToList(), additionalDropTypes = additionalDropTypes };
        }

        public List<DropType> GetRandomDropTypes(int count)
        {
            List<DropType> types = new List<DropType>(dropTypes);
            types.Shuffle();
            return types.Take(count).ToList();
        }

        /// <summary>
        /// Four to six of the colours, picked at random.
        /// </summary>
        public static DropSet RandomSet()
        {
            List<DropType> colors = Colors.ToList();
            colors.Shuffle();
            return new DropSet { dropTypes = colors.Take(UnityEngine.Random.Range(4, 7)).ToList() };
        }
    }
}
