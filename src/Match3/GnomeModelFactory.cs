/*
 * Builds a gnome model and lists every square it covers, with each position measured from the base
 * position according to the type's shape. Horizontal shapes extend left from the base and vertical
 * shapes extend down, while the 5x2 shapes add a second row or column. An unlisted type such as
 * None gets an empty list.
 */
using UnityEngine;

namespace Match3
{
    public class GnomeModelFactory
    {

        public static GnomeModel Create(SquarePosition position, GnomeType gnomeType)
        {
            GnomeModel gnome = new GnomeModel();

            gnome.type = gnomeType;
            gnome.basePosition = position;

            switch (gnomeType)
            {
                // The base itself is always listed first, through the Self offset. For Gnome2x1H
                // the second entry is the square one step to its left.
                case GnomeType.Gnome2x1H:
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Self);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Left); break;
                case GnomeType.Gnome2x1V:
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Self);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Down); break;
                case GnomeType.Gnome3x1H:
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Self);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Left);
                    // Multiplying an offset scales it, so Gnome3x1H covers the base and the next
                    // two squares to its left.
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Left * 2); break;
                case GnomeType.Gnome3x1V:
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Self);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Down);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Down * 2); break;
                // Gives ten positions in all: the base and four leftward steps, then Down,
                // followed by BottomLeft with three further leftward steps added to it.
                case GnomeType.Gnome5x2H:
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Self);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Down);

                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Left);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Left * 2);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Left * 3);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Left * 4);

                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.BottomLeft);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.BottomLeft + SquarePosition.Left);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.BottomLeft + SquarePosition.Left * 2);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.BottomLeft + SquarePosition.Left * 3);
                    break;
                // The mirror of the horizontal case, also ten positions: the base and four
                // downward steps, then Right, followed by BottomRight with three further downward
                // steps added to it.
                case GnomeType.Gnome5x2V:
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Self);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Right);

                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Down);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Down * 2);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Down * 3);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.Down * 4);

                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.BottomRight);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.BottomRight + SquarePosition.Down);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.BottomRight + SquarePosition.Down * 2);
                    gnome.templatePositions.Add(gnome.basePosition + SquarePosition.BottomRight + SquarePosition.Down * 3);
                    break;
                default:
                    break;
            }

            return gnome;
        }
    }
}
