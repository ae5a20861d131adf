/*
 * SetSquares reads the current level's squares, skips None squares and positions that already have
 * a view, and keys each new view by its position; calling it again therefore adds only the views
 * that are missing. BoardSquaresController reads squareObjects to tell whether a touch landed on a
 * square.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// One square object under each board square that is not None, from the square prefab.
    /// </summary>
    public class BoardSquaresView : MonoBehaviour
    {
        public SquareView squarePrefab;

        public Dictionary<SquarePosition, SquareView> squareObjects = new Dictionary<SquarePosition, SquareView>();

        public void SetSquares()
        {
            foreach (SquareModel square in LevelManager.Instance.currentLevel.squares.Values)
            {
                if (square.type == SquareType.None || squareObjects.ContainsKey(square.pos))
                {
                    continue;
                }

                var view = Instantiate(squarePrefab, transform);
                view.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos);
                view.SetModel(square);
                squareObjects.Add(square.pos, view);
            }
        }

        /// <summary>
        /// False before SetSquares and after Clear; BoardSquaresController's Update ignores input
        /// in that case.
        /// </summary>
        public bool HasSquares()
        {
            return squareObjects.Count > 0;
        }

        /// <summary>
        /// Positions with no view, such as None squares, are ignored.
        /// </summary>
        public void AnimateSquare(SquarePosition pos)
        {
            if (squareObjects.ContainsKey(pos))
            {
                squareObjects[pos].Animate();
            }
        }

        public void Clear()
        {
            foreach (var view in squareObjects.Values)
            {
                Destroy(view.gameObject);
            }

            squareObjects.Clear();
        }
    }
}
