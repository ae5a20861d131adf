/*
 * Searches upward from an empty square for a square that can send something down into it, or for a
 * spawn point that can fill it. FindMovableFor runs a depth-first search with a shared stack and
 * visited set. It climbs through empty fallable squares, jumps from a portal exit to its entry,
 * and tries both top diagonals in random order through CheckTopSide when the way up is blocked.
 * FindSideFallMovableFor looks only for diagonal movers along one column, and FindUpperMovableOnly
 * follows the straight column upward.
 */
using System.Collections;
using System.Collections.Generic;

namespace Match3
{
    public class RandomDepthMovableSearcher : IMovableSearcher
    {
        public IFallabilityChecker fallabilityChecker;
        public IMovabiltyChecker movabiltyChecker;

        /// <summary>
        /// BM, visited and stack are reused between calls. Each public method refreshes BM, and
        /// both stack searches clear visited and stack before they start.
        /// </summary>
        private BoardManager BM;
        private HashSet<SquarePosition> visited = new HashSet<SquarePosition>();
        private Stack<SquarePosition> stack = new Stack<SquarePosition>();

        public RandomDepthMovableSearcher(IFallabilityChecker fallabilityChecker, IMovabiltyChecker movabiltyChecker)
        {
            this.fallabilityChecker = fallabilityChecker;
            this.movabiltyChecker = movabiltyChecker;
        }

        public SquareModel FindMovableFor(SquarePosition startPosition)
        {
            BM = BoardManager.Instance;

            // If the start position is a spawn point, it is returned without any search.
            if (SpawnManager.Instance.IsSpawnPoint(startPosition))
            {
                return BM.GetSquare(startPosition);
            }

            visited.Clear();
            stack.Clear();
            stack.Push(startPosition);

            while (stack.Count != 0)
            {
                SquarePosition currentPosition = stack.Pop();

                // HashSet.Add returns false for a position already seen, which keeps portal jumps
                // and diagonal pushes from revisiting squares.
                if (visited.Add(currentPosition) == false)
                {
                    continue;
                }

                SquareModel upperSquare = BM.GetSquare(currentPosition + SquarePosition.Up);
                bool upperFallable = fallabilityChecker.IsFallable(upperSquare, BM.GetSquare(currentPosition));

                // First choice: the square above holds something that can move down, and the
                // fallability checker allows the fall.
                if (movabiltyChecker.CanMoveTo(upperSquare, SquarePosition.Down) && upperFallable)
                {
                    return upperSquare;
                }

                // Second choice: an empty spawn point above that is not a portal exit. A portal
                // exit is handled in the next branch instead.
                if (upperSquare.IsEmpty() && SpawnManager.Instance.IsSpawnPoint(upperSquare.pos) && !SpawnManager.Instance.IsPortalOutPoint(upperSquare.pos) && upperFallable)
                {
                    return upperSquare;
                }

                // Third choice: an empty, fallable real square above extends the search. A portal
                // exit continues from its entry position unless a wall blocks the exit's upper
                // side; any other square continues from itself.
                if (upperSquare.type != SquareType.None && upperSquare.IsEmpty() && upperFallable)
                {
                    if (SpawnManager.Instance.IsPortalOutPoint(upperSquare.pos))
                    {
                        if (!WallManager.Instance.IsWallBlockingBetween(upperSquare.pos, upperSquare.pos + SquarePosition.Up))
                        {
                            stack.Push(SpawnManager.Instance.GetPortalInPointOf(upperSquare.pos));
                        }
                    }
                    else
                    {
                        stack.Push(upperSquare.pos);
                    }
                }
                else
                {
                    // Otherwise the way up is blocked, and a coin flip picks which top diagonal to
                    // try first; Random.Range(0, 2) returns 0 or 1.
                    if(UnityEngine.Random.Range(0, 2) == 0)
                    {
                        SquareModel leftUpperSquare = CheckTopSide(currentPosition, SquarePosition.TopLeft);
                        if (leftUpperSquare != null)
                        {
                            return leftUpperSquare;
                        }

                        SquareModel rightUpperSquare = CheckTopSide(currentPosition, SquarePosition.TopRight);
                        if (rightUpperSquare != null)
                        {
                            return rightUpperSquare;
                        }
                    }
                    else
                    {
                        SquareModel rightUpperSquare = CheckTopSide(currentPosition, SquarePosition.TopRight);
                        if (rightUpperSquare != null)
                        {
                            return rightUpperSquare;
                        }

                        SquareModel leftUpperSquare = CheckTopSide(currentPosition, SquarePosition.TopLeft);
                        if (leftUpperSquare != null)
                        {
                            return leftUpperSquare;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the diagonal square if it is a real, fallable square that is either an empty
        /// spawn point or holds something that can move back toward currentPosition (sideDiff *
        /// -1). An empty diagonal that is not a spawn point is pushed so the search continues from
        /// it, and null is returned so the caller tries the other side.
        /// </summary>
        private SquareModel CheckTopSide(SquarePosition currentPosition, SquarePosition sideDiff)
        {
            SquareModel sideSquare = BM.GetSquare(currentPosition + sideDiff);

            if (sideSquare.type == SquareType.None)
            {
                return null;
            }

            bool sideFallable = fallabilityChecker.IsFallable(sideSquare, BM.GetSquare(currentPosition));

            if (sideFallable)
            {
                if (sideSquare.IsEmpty())
                {
                    if(SpawnManager.Instance.IsSpawnPoint(sideSquare.pos))
                    {
                        return sideSquare;
                    }

                    stack.Push(sideSquare.pos);
                }
                else if (movabiltyChecker.CanMoveTo(sideSquare, sideDiff * -1))
                {
                    return sideSquare;
                }
            }
            else
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// First climbs from startPosition while the square above can move down, or the square two
        /// above can fall into the square above, and stops where neither holds. It then walks back
        /// down one row at a time, checking both top diagonals in random order. It returns null
        /// once it passes below startPosition.
        /// </summary>
        public SquareModel FindSideFallMovableFor(SquarePosition startPosition)
        {
            BM = BoardManager.Instance;

            SquarePosition currentPosition = startPosition;

            bool done = false;

            while(!done)
            {
                // From (4,2), the walk moves up to (4,3) if (4,3) can move down. At (4,3) it stops
                // if (4,4) cannot move down and (4,5) cannot fall into (4,4).
                if (!movabiltyChecker.CanMoveTo(BM.GetSquare(currentPosition + SquarePosition.Up), SquarePosition.Down) &&
                    !fallabilityChecker.IsFallable(BM.GetSquare(currentPosition + SquarePosition.Up*2), BM.GetSquare(currentPosition + SquarePosition.Up)))
                {
                    done = true;
                    break;
                }
                currentPosition += SquarePosition.Up;
            }

            done = false;

            while (!done)
            {
                if(UnityEngine.Random.Range(0,2) == 0)
                {
                    if (movabiltyChecker.CanMoveTo(BM.GetSquare(currentPosition + SquarePosition.TopLeft), SquarePosition.BottomRight))
                    {
                        return BM.GetSquare(currentPosition + SquarePosition.TopLeft);
                    }

                    if (movabiltyChecker.CanMoveTo(BM.GetSquare(currentPosition + SquarePosition.TopRight), SquarePosition.BottomLeft))
                    {
                        return BM.GetSquare(currentPosition + SquarePosition.TopRight);
                    }
                }
                else
                {
                    if (movabiltyChecker.CanMoveTo(BM.GetSquare(currentPosition + SquarePosition.TopRight), SquarePosition.BottomLeft))
                    {
                        return BM.GetSquare(currentPosition + SquarePosition.TopRight);
                    }

                    if (movabiltyChecker.CanMoveTo(BM.GetSquare(currentPosition + SquarePosition.TopLeft), SquarePosition.BottomRight))
                    {
                        return BM.GetSquare(currentPosition + SquarePosition.TopLeft);
                    }
                }

                currentPosition += SquarePosition.Down;

                // The walk ends one row below startPosition, so startPosition is the lowest row
                // whose diagonals are checked.
                if(currentPosition.Equals(startPosition + SquarePosition.Down))
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Follows only the straight column upward. Each step needs the current square to be an
        /// empty real square with no wall between it and the square above. An empty square above is
        /// pushed, or returned if it is a spawn point. An occupied square above is returned if it
        /// CanMove; otherwise the search ends with null.
        /// </summary>
        public SquareModel FindUpperMovableOnly(SquarePosition startPosition)
        {
            BM = BoardManager.Instance;

            if(SpawnManager.Instance.IsSpawnPoint(startPosition))
            {
                return BM.GetSquare(startPosition);
            }

            visited.Clear();
            stack.Clear();
            stack.Push(startPosition);

            while(stack.Count != 0)
            {
                SquarePosition currentPosition = stack.Pop();

                if(visited.Add(currentPosition) == false)
                {
                    continue;
                }

                SquareModel upperSquare = BM.GetSquare(currentPosition + SquarePosition.Up);

                // lowerSquare is the square at currentPosition, fetched through upperSquare.pos +
                // Down.
                SquareModel lowerSquare = BM.GetSquare(upperSquare.pos + SquarePosition.Down);
                if (lowerSquare.IsEmpty() && lowerSquare.type != SquareType.None && !WallManager.Instance.IsWallBlockingBetween(lowerSquare.pos, upperSquare.pos))
                {
                    if (upperSquare.IsEmpty())
                    {
                        if (!SpawnManager.Instance.IsSpawnPoint(upperSquare.pos))
                        {
                            stack.Push(upperSquare.pos);
                        }
                        else
                        {
                            return upperSquare;
                        }
                    }
                    else
                    {
                        if (upperSquare.CanMove())
                        {
                            return upperSquare;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
    }
}
