/*
 * Runs falling on a match-3 board. It decides which piece fills each empty cell, moves the board
 * model, starts the fall animation and chains further checks from the animation callbacks, so
 * falls cascade until cells settle. Awake wires one shared fallability checker into the searchers
 * that pick sources and destinations. CheckSquareGravities handles a batch of cells and
 * CheckSquareGravity handles one cell, branching to CheckEmptyGravity to pull a piece in or
 * CheckMovableGravity to push a piece down. Fall locks the target cell while it animates.
 * Stability flags on containers then decide whether a landed piece plays its stop animation,
 * leaves the board or is checked for matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GravityManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the last instance to run Awake is the one that callbacks and other
        /// managers reach.
        /// </summary>
        public static GravityManager Instance;

		/// <summary>
		/// Played once each time a cookie drop leaves through an exit point in CheckExitPoint.
		/// </summary>
		public Match3SoundComponent teaCupExitAudio;

        /// <summary>
        /// While true, CheckSquareGravity returns false for every cell, so no fall starts;
        /// EnableGravity clears it and rescans the whole level.
        /// </summary>
        private bool disableGravity = false;

        /// <summary>
        /// All four strategies share the one fallability checker built in Awake, so finding
        /// destinations and finding sources use the same rule for whether a piece can drop into a
        /// cell.
        /// </summary>
        private IFallabilityChecker fallabilityChecker;
        private IFallableSearcher fallableSearcher;
        private IMovabiltyChecker movabiltyChecker;
        private IMovableSearcher movableSearcher;

        private void Awake()
        {
            Instance = this;

            fallabilityChecker = new GenericFallabiltyChecker();
            fallableSearcher = new GenericFallableSearcher(fallabilityChecker);
            movabiltyChecker = new GenericMovabilityChecker(fallabilityChecker);
            movableSearcher = new RandomDepthMovableSearcher(fallabilityChecker, movabiltyChecker);

            // The fallable searcher gets the movable searcher only after construction, because the
            // movable searcher is built after it.
            fallableSearcher.SetMovableSearcher(movableSearcher);
        }

        /// <summary>
        /// Resets only the disable flag; it does not run a gravity pass.
        /// </summary>
        public void Init()
        {
            disableGravity = false;
        }

        /// <summary>
        /// Splits the given cells into three groups: non-empty pieces that can move, empty spawn
        /// points and other empty cells. Non-empty pieces that cannot move are ignored. Pieces are
        /// handled first, then spawners, then voids.
        /// </summary>
        public void CheckSquareGravities(List<SquarePosition> positions)
        {
            List<SquarePosition> squares = new List<SquarePosition>();
            List<SquarePosition> voids = new List<SquarePosition>();
            List<SquarePosition> spawns = new List<SquarePosition>();
            foreach (SquarePosition position in positions)
            {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                if (square.IsEmpty())
                {
                    if (SpawnManager.Instance.IsSpawnPoint(position))
                    {
                        spawns.Add(position);
                    }
                    else
                    {
                        voids.Add(position);
                    }
                }
                else
                {
                    if (square.CanMove())
                    {
                        squares.Add(position);
                    }
                }
            }

            // Pieces are processed in ascending row order, so within a column the lower row number
            // is checked before the higher one.
            squares.Sort((d1, d2) => (d1.row.CompareTo(d2.row)));
            foreach (SquarePosition position in squares)
            {
                CheckSquareGravity(position);
            }

            // Per column, the last position that claimed a refill in this pass. Spawn points claim
            // their column first, and voids in a claimed column are checked only under the row-gap
            // rules below.
            Dictionary<int, SquarePosition> occupiedCols = new Dictionary<int, SquarePosition>();

            foreach (SquarePosition position in spawns)
            {
                SpawnManager.Instance.ActSpawner(position);

                // Only the first spawn point seen in a column is recorded; later ones in the same
                // column still act but do not replace it.
                if (!occupiedCols.ContainsKey(position.col))
                {
                    occupiedCols.Add(position.col, position);
                }
            }

            // Voids are taken from the highest row number down, so the first void met in each
            // column is the one with the largest row.
            voids.Sort((d1, d2) => (d2.row.CompareTo(d1.row)));
            foreach (SquarePosition position in voids)
            {
                // The first void in an unclaimed column claims it and releases the claim if no
                // piece could be pulled in. For example, with voids at rows 6 and 4 of one column,
                // row 6 claims the column, and if that succeeds row 4 is then compared against 6.
                if (!occupiedCols.ContainsKey(position.col))
                {
                    occupiedCols.Add(position.col, position);
 
                    if (!CheckSquareGravity(position))
                    {
                        occupiedCols.Remove(position.col);
                    }
                }
                else
                {
                    // A gap of more than one row from the claimed cell means the void is checked
                    // on its own and takes the claim only if something moves into it; with the
                    // claim at row 6, a void at row 4 gives 6 - 4 = 2 and goes here.
                    if (occupiedCols[position.col].row - position.row > 1)
                    {
                        if (CheckSquareGravity(position))
                        {
                            occupiedCols[position.col] = position;
                        }
                    }
                    else
                    {
                        // Directly next to the claimed cell (a gap of exactly 1), the void is
                        // checked only when fallabilityChecker.IsFallable returns false for it and
                        // the square at position + Up; the claim moves to it either way.
                        if (occupiedCols[position.col].row - position.row == 1)
                        {
                            if (!fallabilityChecker.IsFallable(BoardManager.Instance.GetSquare(position), BoardManager.Instance.GetSquare(position + SquarePosition.Up)))
                            {
                                CheckSquareGravity(position);
                            }

                            occupiedCols[position.col] = position;
                        }
                        else
                        {
                            // A gap of zero or less happens when a spawn point in this column has
                            // a lower row than the void; the void takes the claim and is checked.
                            occupiedCols[position.col] = position;
                            CheckSquareGravity(position);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-cell entry point for batch passes, animation callbacks and other managers. It
        /// returns true when a fall, spawn or portal move was started for this cell. Locked cells
        /// are skipped; Fall and CheckExitPoint lock cells while their animations run.
        /// </summary>
        public bool CheckSquareGravity(SquarePosition position)
        {
            if (disableGravity)
            {
                return false;
            }

            if (BoardManager.Instance.IsLocked(position))
            {
                return false;
            }

            SquareModel square = BoardManager.Instance.GetSquare(position);
            if (square.IsEmpty())
            {
                return CheckEmptyGravity(position);
            }
            else
            {
                return CheckMovableGravity(position);
            }
        }

        /// <summary>
        /// Pulls a piece into an empty cell. It asks the movable searcher for a source, falls back
        /// to a side-fall source, and returns false if neither exists.
        /// </summary>
        private bool CheckEmptyGravity(SquarePosition position)
        {
            SquareModel movable = movableSearcher.FindMovableFor(position);
            if (movable == null)
            {
                movable = movableSearcher.FindSideFallMovableFor(position);
            }

            if (movable == null)
            {
                return false;
            }
            else
            {
                // An empty source at a spawn point means a new piece is spawned there instead of
                // moving an existing one.
                if (SpawnManager.Instance.IsSpawnPoint(movable.pos))
                {
                    if (movable.IsEmpty())
                    {
                        SpawnManager.Instance.ActSpawner(movable.pos);
                        return true;
                    }
                    else
                    {
                        // When the source sits at offset Down, BottomLeft or BottomRight from this
                        // cell, it is moved straight into this cell. Any other offset hands over
                        // to CheckMovableGravity at the source, which lets the fallable searcher
                        // choose where the piece goes.
                        SquarePosition relative = movable.pos - position;
                        if (relative.Equals(SquarePosition.Down) || relative.Equals(SquarePosition.BottomLeft) || relative.Equals(SquarePosition.BottomRight))
                        {
                            Fall(movable, BoardManager.Instance.GetSquare(position));
                            SetUnstable(movable);
                            return true;
                        }
                        else
                        {
                            return CheckMovableGravity(movable.pos);
                        }
                    }
                }
                else
                {
                    if (!movable.IsEmpty())
                    {
                        // Same offset rule as in the spawn-point branch.
                        SquarePosition relative = movable.pos - position;
                        if (relative.Equals(SquarePosition.Down) || relative.Equals(SquarePosition.BottomLeft) || relative.Equals(SquarePosition.BottomRight))
                        {
                            Fall(movable, BoardManager.Instance.GetSquare(position));
                            SetUnstable(movable);
                            return true;
                        }
                        else
                        {
                            return CheckMovableGravity(movable.pos);
                        }
                    }
                    else
                    {
                        // An empty source that is not a spawn point gives nothing to move.
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Pushes an unlocked, movable piece into the cell chosen by the fallable searcher. With no
        /// destination, a portal entrance at this cell may carry the piece away; if that also
        /// fails, the piece is marked stable and false is returned. Pieces that cannot move return
        /// false without any change to stability.
        /// </summary>
        private bool CheckMovableGravity(SquarePosition position)
        {
            if (BoardManager.Instance.IsLocked(position))
            {
                return false;
            }

            SquareModel movable = BoardManager.Instance.GetSquare(position);
            if (movable.CanMove())
            {
                SquareModel fallable = fallableSearcher.FindFallableFor(movable);
                if (fallable != null)
                {
                    Fall(movable, fallable);
                    SetUnstable(movable);
                    return true;
                }
                else
                {
                    if (SpawnManager.Instance.IsPortalInPoint(position))
                    {
                        if (SpawnManager.Instance.ActPortal(position))
                        {
                            return true;
                        }
                        else
                        {
                            SetStable(movable);
                            return false;
                        }
                    }
                    else
                    {
                        SetStable(movable);
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the position of the piece that would refill this cell, using the same search
        /// order as CheckEmptyGravity, or the cell itself when nothing could refill it. It changes
        /// no board state.
        /// </summary>
        public SquarePosition SearchTopSquare(SquarePosition position)
        {
            SquareModel movable = movableSearcher.FindMovableFor(position);
            if (movable == null)
            {
                movable = movableSearcher.FindSideFallMovableFor(position);
                if (movable == null)
                {
                    return position;
                }
                else
                {
                    return movable.pos;
                }
            }
            else
            {
                return movable.pos;
            }
        }

        /// <summary>
        /// Moves a container between squares. It locks the target, starts the view animation and
        /// then updates the model at once, so board queries see the piece at its target while it is
        /// still animating. Nothing happens if the source view is already moving.
        /// </summary>
        private void Fall(SquareModel from, SquareModel to)
        {
            SquarePosition fromPos = from.pos;
            SquarePosition target = to.pos;

            ContainerController fromContainerController = ContainerManager.Instance.GetContainerController(from);

            if (fromContainerController.isMoving)
            {
                return;
            }

            // The lock key joins both positions, and the unlock callback rebuilds the same string,
            // so the two must stay identical.
            BoardManager.Instance.LockSquare(target, fromPos.ToString() + target.ToString());
                SetUnstable(from);

            // While this registration is open, the tracker count stays above zero, and
            // HintManager's timer keeps waiting; the last callback unregisters it.
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(fromContainerController.gameObject, "Fall " + from.ToString() + " " + to.ToString());

            fromContainerController.AnimateTo(fromPos, target,
                () =>
                {
                    // The first callback lets the vacated source cell try to pull in a new piece.
                    // If it cannot, its left and right neighbours are checked, in random order so
                    // neither side always goes first.
                    if (!CheckSquareGravity(fromPos))
                    {
                        if (Random.Range(0, 2) == 0)
                        {
                            CheckSquareGravity(fromPos + SquarePosition.Left);
                            CheckSquareGravity(fromPos + SquarePosition.Right);
                        }
                        else
                        {
                            CheckSquareGravity(fromPos + SquarePosition.Right);
                            CheckSquareGravity(fromPos + SquarePosition.Left);
                        }
                    }
                },
                () =>
                {
                    // The second callback unlocks the target before its own gravity check, because
                    // CheckSquareGravity returns false for locked cells and the piece could not
                    // continue falling otherwise.
                    BoardManager.Instance.UnlockSquare(target, fromPos.ToString() + target.ToString());
                    CheckSquareGravity(target);
                },
                () =>
                {
                    // The third callback checks for matches at the landing cell only if the piece
                    // there ended stable.
                    if (IsStable(target))
                    {
                        MatchManager.Instance.CheckLocalMatch(target);
                    }
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                });

            // The container moves in the model after AnimateTo is called, and the source square
            // becomes empty.
            to.container = from.container;
            from.container = null;
        }

        public void DisableGravity()
        {
            disableGravity = true;
        }

        /// <summary>
        /// Clears the disable flag and runs one batch pass over every square of the current level
        /// whose type is not None.
        /// </summary>
        public void EnableGravity()
        {
            disableGravity = false;
            List<SquarePosition> positions = new List<SquarePosition>();
            foreach (SquareModel square in LevelManager.Instance.currentLevel.squares.Values)
            {
                if (square.type != SquareType.None)
                {
                    positions.Add(square.pos);
                }
            }

            Instance.CheckSquareGravities(positions);
        }

        /// <summary>
        /// Acts only on a non-empty square that is currently unstable, so repeated calls do
        /// nothing. The flag is set before CheckExitPoint runs. A piece that leaves through an exit
        /// point or portal skips the landing animation; otherwise its controller, if one exists, is
        /// refreshed from the model and plays the fall-stop animation.
        /// </summary>
        public void SetStable(SquareModel model)
        {
            if (!model.IsEmpty())
            {
                if (!model.container.stable)
                {
                    model.container.stable = true;
                    if (!CheckExitPoint(model.pos))
                    {
                        ContainerController controller = ContainerManager.Instance.GetContainerController(model);
                        if (controller != null)
                        {
                            controller.SetModel(model.container);
                            controller.AnimateFallStop();
                        }
                    }
                }
            }
        }

        public void SetStable(SquarePosition position)
        {
            SetStable(BoardManager.Instance.GetSquare(position));
        }

        /// <summary>
        /// Empty squares are ignored because there is no container to flag.
        /// </summary>
        public void SetUnstable(SquareModel model)
        {
            if (!model.IsEmpty())
            {
                model.container.stable = false;
            }
        }

        public void SetUnstable(SquarePosition position)
        {
            SetUnstable(BoardManager.Instance.GetSquare(position));
        }

        /// <summary>
        /// Cells of type None and empty cells count as stable.
        /// </summary>
        public bool IsStable(SquarePosition pos)
        {
            SquareModel square = BoardManager.Instance.GetSquare(pos);

            return square.type == SquareType.None || square.IsEmpty() || square.container.stable;
        }

        /// <summary>
        /// Returns true when the piece left the cell, either as a cookie drop or an almond at an exit
        /// point or through a portal.
        /// </summary>
        public bool CheckExitPoint(SquarePosition pos)
        {
            SquareModel square = BoardManager.Instance.GetSquare(pos);
            // Exit handling applies only to cookies and almonds at exit points; any other drop at
            // an exit point returns false, and a portal entrance is tried only on cells that are
            // not exit points.
            if (square.isExitPoint)
            {
                if (square.HasDrop() && DropManager.Instance.IsCookie(square.container.drop.type))
                {
                    // The cell stays locked until removal finishes. The completion callback
                    // unlocks it with the same key and reruns gravity so the emptied cell refills.
                    BoardManager.Instance.LockSquare(square.pos, square.pos.ToString() + " CookieAnimal");
                    TargetManager.Instance.CreateDropTween(square.pos, square.container.drop.type, 0, 0);
                    DropManager.Instance.RemoveDrop(square.pos,
                        () =>
                        {
                            BoardManager.Instance.UnlockSquare(square.pos, square.pos.ToString() + " CookieAnimal");
                            Instance.CheckSquareGravity(square.pos);
                        },
                        () => { });

					teaCupExitAudio.PlayAudio ();

                    return true;
                }

                // An almond leaves at an exit point the same way, flying to its target.
                if (square.HasDrop() && square.container.drop.type == DropType.Almond)
                {
                    // Uses its own lock key, and goes through DestroyAlmond instead of RemoveDrop.
                    BoardManager.Instance.LockSquare(square.pos, square.pos.ToString() + " Almond");
                    TargetManager.Instance.CreateDropTween(square.pos, DropType.Almond, 0, 0);
                    DropManager.Instance.DestroyAlmond(square.pos,
                        () =>
                        {
                            BoardManager.Instance.UnlockSquare(square.pos, square.pos.ToString() + " Almond");
                            Instance.CheckSquareGravity(square.pos);
                        },
                        almondObj => { },
                        () => { });

                    return true;
                }
            }
            else if (SpawnManager.Instance.IsPortalInPoint(pos))
            {
                // The portal's result decides whether the piece counts as gone.
                return SpawnManager.Instance.ActPortal(pos);
            }
            return false;
        }

        public void Clear()
        {
        }
    }
}
