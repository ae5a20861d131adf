using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// A tutorial of a level: the squares it opens, where its hand, arrow and bubble go, what it
    /// highlights.
    /// </summary>
    public class TutorialModel
    {
        public TutorialDataType tutorialType;
        public List<SquarePosition> squarePositions = new List<SquarePosition>();
        public SquarePosition primaryPosition;
        public SquarePosition secondaryPosition;
        public Vector2 arrowPosition;
        public Vector2 bubblePosition;
        public float arrowAngle;
        public string bubbleTranslationKey;
        public bool highlightMoves;
        public bool highlightTargets;

        public TutorialModel(TutorialDataType tutorialType)
        {
            this.tutorialType = tutorialType;
        }
    }
}
