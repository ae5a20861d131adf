using UnityEngine;

namespace Match3
{
    /// <summary>
    /// A piece can move one step when there is one, it can move, and the target square would accept
    /// it; a new piece made above the board moves in from there.
    /// </summary>
    public class GenericMovabilityChecker : IMovabiltyChecker
    {
        public IFallabilityChecker fallabilityChecker;
        public GenericMovabilityChecker(IFallabilityChecker falabilityChecker)
        {
            this.fallabilityChecker = falabilityChecker;
        }

        public bool CanMoveTo(SquareModel from, SquarePosition direction)
        {
            if (from == null)
                return false;

            if (from.IsEmpty())
                return false;

            if (from.CanMove() == false)
                return false;

            // A target off the board comes back null and is refused.
            SquareModel target = BoardManager.Instance.GetSquare(from.pos + direction);
            if (target != null && fallabilityChecker.IsFallable(from, target) == true)
            {
                return true;
            }

            return false;
        }
    }
}
