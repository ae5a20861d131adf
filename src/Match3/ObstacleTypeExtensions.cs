using System;
using System.Linq;

namespace Match3
{
    /// <summary>
    /// An obstacle type's family and layer, read from its name: Box3 is the third layer of the boxes.
    /// </summary>
    public static class ObstacleTypeExtensions
    {
        /// <summary>
        /// The family's name, without the layer number.
        /// </summary>
        public static string GetFamily(this ObstacleType type)
        {
            return type.ToString().TrimEnd("0123456789".ToCharArray());
        }

        /// <summary>
        /// The layer number; 1 for a type without one.
        /// </summary>
        public static int GetLayer(this ObstacleType type)
        {
            string digits = new string(type.ToString().SkipWhile(c => !char.IsDigit(c)).ToArray());
            return digits.Length > 0 ? int.Parse(digits) : 1;
        }

        /// <summary>
        /// The first layer of the type's family (the type itself when it has no layers).
        /// </summary>
        public static ObstacleType GetBaseType(this ObstacleType type)
        {
            return WithLayer(type, 1);
        }

        /// <summary>
        /// The family's type at that layer, or None when the family has no such layer.
        /// </summary>
        public static ObstacleType WithLayer(this ObstacleType type, int layer)
        {
            if (type.ToString() == type.GetFamily())
            {
                return layer == 1 ? type : ObstacleType.None;
            }

            ObstacleType result;
            return Enum.TryParse(type.GetFamily() + layer, out result) ? result : ObstacleType.None;
        }
    }
}
