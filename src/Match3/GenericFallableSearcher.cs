/*
 * Finds where a piece on a square should fall, using the fallability checker at each step and the
 * movable searcher to limit diagonal slides. A straight drop is preferred and followed as far down
 * as it goes. The two lower diagonals are tried, in random order, only when the square straight
 * below is refused. SetMovableSearcher must be called before a diagonal check, since
 * CheckBottomSide uses that searcher.
 */
using UnityEngine;

namespace Match3
{
    public class GenericFallableSearcher : IFallableSearcher
    {
        public IFallabilityChecker fallabilityChecker;
        public IMovableSearcher movableSearcher;
        public GenericFallableSearcher(IFallabilityChecker fallabilityChecker)
        {
            this.fallabilityChecker = fallabilityChecker;
        }

        public void SetMovableSearcher(IMovableSearcher movableSearcher)
        {
            this.movableSearcher = movableSearcher;
        }

        /// <summary>
        /// Returns the lowest reachable square straight down, otherwise one lower diagonal,
        /// otherwise null. For example, with three fallable squares below, the third one is
        /// returned.
        /// </summary>
        public SquareModel FindFallableFor(SquareModel square)
        {
            //Firstly check straight line down
            SquareModel straightDown = BoardManager.Instance.GetSquare(square.pos + SquarePosition.Down);
            if (straightDown != null && fallabilityChecker.IsFallable(square, straightDown))
            {
                SquareModel traversedSquare = straightDown;
                SquarePosition newPos = traversedSquare.pos + SquarePosition.Down;
                SquareModel successiveSquare = BoardManager.Instance.GetSquare(newPos);
                bool stopTraverseDown = false;
                while (stopTraverseDown == false)
                {
                    // Each step checks fallability from the previous square, so a wall or lock
                    // partway down stops the drop on the square above it.
                    if(successiveSquare == null || fallabilityChecker.IsFallable(traversedSquare, successiveSquare) == false)
                    {
                        stopTraverseDown = true;
                        return traversedSquare;
                    }
                    else
                    {
                        traversedSquare = successiveSquare;
                        newPos = traversedSquare.pos + SquarePosition.Down;
                        successiveSquare = BoardManager.Instance.GetSquare(newPos);
                    }
                }
            }
            else
            {
                SquareModel checkRightDiag = BoardManager.Instance.GetSquare(square.pos + SquarePosition.BottomRight);
                SquareModel checkLeftDiag = BoardManager.Instance.GetSquare(square.pos + SquarePosition.BottomLeft);

                // Random.Range with ints excludes its maximum, so rand is 0 or 1 and each diagonal
                // gets the first try about half the time.
                int rand = UnityEngine.Random.Range(0, 2);
                if (rand == 0)
                {
                    if (CheckBottomSide(square, checkRightDiag) == true)
                    {
                        return checkRightDiag;                        
                    }
                    else if (CheckBottomSide(square, checkLeftDiag) == true)
                    {
                        return checkLeftDiag;
                    }
                }
                else
                {
                    if (CheckBottomSide(square, checkLeftDiag) == true)
                    {
                        return checkLeftDiag;
                    }
                    else if (CheckBottomSide(square, checkRightDiag) == true)
                    {
                        return checkRightDiag;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A diagonal counts only when it exists, the fall is allowed, and FindUpperMovableOnly
        /// returns null for the target's position.
        /// </summary>
        private bool CheckBottomSide(SquareModel currentSquare, SquareModel targetSquare)
        {
            if (targetSquare != null && fallabilityChecker.IsFallable(currentSquare, targetSquare) == true
                && movableSearcher.FindUpperMovableOnly(targetSquare.pos) == null)
            {
                return true;
            }

            return false;
        }
    }
}
