/*
 * Decides whether a piece may fall from one square into another. The target must exist as a
 * square, be empty and unlocked, not be a spawn point entered from another column, and have no
 * wall between it and the source.
 */
using UnityEngine;

namespace Match3
{
    public class GenericFallabiltyChecker : IFallabilityChecker
    {
        public GenericFallabiltyChecker()
        {

        }

        public bool IsFallable(SquareModel from, SquareModel target)
        {
            if (target.IsEmpty() == false)
                return false;

            if (target.type == SquareType.None)
                return false;

            if (BoardManager.Instance.IsLocked(target.pos) == true)
                return false;

            if (from.pos.col != target.pos.col && SpawnManager.Instance.IsSpawnPoint(target.pos) == true)
                return false;
            
            if (WallManager.Instance.IsWallBlockingBetween(target.pos, from.pos) == true)
                return false;

            return true;
        }
    }
}
