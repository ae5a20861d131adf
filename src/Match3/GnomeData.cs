/*
 * Serializable record of a gnome's grid coordinates and type, which ToString prints as "[x,y]
 * type".
 */
using System;
using UnityEngine;

namespace Match3
{
    [Serializable]
    public class GnomeData
    {
        public int x;
        public int y;
        public GnomeType gnomeType;
        /// <summary>
        /// The parameterless constructor leaves x and y at 0 and the type at its default value.
        /// </summary>
        public GnomeData()
        {

        }
        public GnomeData(int x, int y, GnomeType type)
        {
            this.x = x;
            this.y = y;
            this.gnomeType = type;
        }

        public override string ToString()
        {
            return "[" + x + "," + y + "] " + gnomeType.ToString();
        }
    }
}
