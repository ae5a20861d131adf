/*
 * Holds a gnome's base position, its type and the list of squares it covers. The list starts empty
 * and is filled by GnomeModelFactory, not by these constructors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GnomeModel
    {
        public SquarePosition basePosition;
        public GnomeType type;
        public List<SquarePosition> templatePositions = new List<SquarePosition>();

        public GnomeModel()
        {

        }

        public GnomeModel(SquarePosition pos, GnomeType type)
        {
            this.type = type;
            this.basePosition = pos;
        }

        public override string ToString()
        {
            return type.ToString() + " " + basePosition;
        }
    }
}
