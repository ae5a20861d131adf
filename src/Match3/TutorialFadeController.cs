using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Darkens the screen but for the tutorial's squares, and the move counter and targets when the
    /// tutorial asks for them.
    /// </summary>
    public class TutorialFadeController : MonoBehaviour
    {
        public GameObject fade;
        /// <summary>
        /// The lit square, copied onto each square of the tutorial.
        /// </summary>
        public GameObject squareHighlight;
        public GameObject movesHighlight;
        public GameObject targetsHighlight;

        private readonly List<GameObject> squareHighlights = new List<GameObject>();

        public void Show(TutorialModel model)
        {
            fade.SetActive(true);

            foreach (SquarePosition position in model.squarePositions)
            {
                GameObject square = Instantiate(squareHighlight, BoardManager.Instance.SquarePositionToRealGlobalPosition(position),
                    Quaternion.identity, transform);
                square.SetActive(true);
                squareHighlights.Add(square);
            }

            movesHighlight.SetActive(model.highlightMoves);
            targetsHighlight.SetActive(model.highlightTargets);
        }

        public void Clear()
        {
            foreach (GameObject square in squareHighlights)
            {
                Destroy(square);
            }

            squareHighlights.Clear();
            fade.SetActive(false);
            movesHighlight.SetActive(false);
            targetsHighlight.SetActive(false);
        }
    }
}
