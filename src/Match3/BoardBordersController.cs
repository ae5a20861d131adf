/*
 * Walks every square BoardManager enumerates, skips squares of type None, and checks each of the
 * four sides; a side whose neighbour is off the board or of type None gets a border object. The
 * objects are kept in borders so that Clear can destroy them. SetBorders only adds, so borders
 * from an earlier call stay until Clear removes them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The board's outline: one border piece on each side of a square that has no square beside it.
    /// </summary>
    public class BoardBordersController : MonoBehaviour
    {
        public GameObject borderPrefab;

        private List<GameObject> borders = new List<GameObject>();

        public void SetBorders()
        {
            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.type == SquareType.None)
                {
                    continue;
                }

                foreach (var direction in new[] { SquarePosition.Up, SquarePosition.Down, SquarePosition.Left, SquarePosition.Right })
                {
                    var col = square.pos.col + direction.col;
                    var row = square.pos.row + direction.row;
                    // ValidatePosition is checked first so GetSquare is only asked for positions
                    // on the board; an off-board neighbour counts as empty, which is what gives
                    // the board's outer edge its borders.
                    if (BoardManager.Instance.ValidatePosition(col, row) &&
                        BoardManager.Instance.GetSquare(SquarePosition.New(col, row)).type != SquareType.None)
                    {
                        continue;
                    }

                    var border = Instantiate(borderPrefab, transform);
                    // The border sits at the square's centre plus half the direction's col and row
                    // step, which places it between this square and the empty neighbour.
                    border.transform.position = (Vector3)BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos) +
                                                new Vector3(direction.col, direction.row) * 0.5f;
                    borders.Add(border);
                }
            }
        }

        public void Clear()
        {
            foreach (var border in borders)
            {
                Destroy(border);
            }

            borders.Clear();
        }
    }
}
