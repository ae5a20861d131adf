using System;
using System.Collections.Generic;

namespace Match3
{
    /// <summary>
    /// A tutorial a level runs: the squares it opens, where its hand, arrow and bubble go, and what it highlights.
    /// </summary>
    [Serializable]
    public class TutorialData
    {
        public TutorialDataType tutorialType;
        public List<TutorialPositionData> positions = new List<TutorialPositionData>();
        public TutorialPositionData primaryPosition;
        public TutorialPositionData secondaryPosition;
        public TutorialPositionData arrowPosition;
        public TutorialPositionData bubblePosition;
        public float arrowAngle;
        public string bubbleTranslationKey;
        public bool highlightMoves;
        public bool highlightTargets;
    }
}
