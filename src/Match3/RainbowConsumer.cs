/*
 * Resolves the rainbow power-up and its combos on the board. Each entry point picks target
 * squares, locks them and freezes user input, then plays trails through the power-up animation
 * helper. Only when every trail callback has reported back does it destroy, convert or trigger
 * those squares. Progress is tracked by lists and counters captured in the closures, and DOTween
 * interval sequences delay the cleanup that unlocks squares and restores input.
 * GetRainbowTriggerPositions supplies the targets by grouping unlocked, non-power-up drops by
 * type. The same position-plus-method-name string is passed to LockSquares and to the matching
 * unlock calls.
 */
using UnityEngine;
using System.Collections.Generic;
using FluxCore;
using System;
using RSG;
using DG.Tweening;
using System.Linq;

namespace Match3
{
    /// <summary>
    /// The class has no fields; every call keeps its progress in locals captured by its own
    /// callbacks, so nothing carries over from one consumption to the next.
    /// </summary>
    public class RainbowConsumer : IPowerUpConsumer
    {
        public RainbowConsumer()
        {
        }

        /// <summary>
        /// Clears all drops of one type. Targets come from GetRainbowTriggerPositions with
        /// discardTargets true, so when selectedType has no drops the most common non-target type
        /// is used instead. Squares, input, spawners and gravity are all shut off before the
        /// rainbow intro animation starts.
        /// </summary>
        public void ConsumeRainbow(SquarePosition position, DropType selectedType)
        {
            List<SquarePosition> positionsToRemove = GetRainbowTriggerPositions(selectedType, true);
            SquarePosition selfCapture = position;
            // The key "{position}ConsumeRainbow" is rebuilt in UnlockSquare further down; the two
            // strings must stay identical or squares locked here are released with a different
            // key.
            BoardManager.Instance.LockSquares(positionsToRemove, $"{selfCapture}ConsumeRainbow");

            // This key is rebuilt in both UnregisterAnimation calls below; all three must produce
            // the same text.
            AnimationTracker.Instance.RegisterAnimation(position + " Rainbow " + position);

            StateManager.Instance.LockUserActions();
            SpawnManager.Instance.DisableAllSpawners();
            GravityManager.Instance.DisableGravity();
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(position, () => {
                // With no targets the else branch restores input, gravity and spawners at once,
                // with no trail or delay.
                if (positionsToRemove.Count > 0)
                {
                    // Trails land in their own order, so squares are gathered as they arrive.
                    // Comparing the list's size with positionsToRemove.Count tells the last
                    // arrival apart from the rest.
                    List<SquareModel> finishedTrails = new List<SquareModel>();
                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position, positionToRemove, () => {
                            CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);

                            SquareModel squareModelToRemove = BoardManager.Instance.GetSquare(positionToRemove);

                            // The controller or its drop controller can be null; then only the
                            // idle animation is skipped, and the square still counts toward
                            // finishedTrails.
                            ContainerController containerController = ContainerManager.Instance.GetContainerController(squareModelToRemove);
                            if (containerController != null && containerController.dropController != null)
                            {
                                containerController.dropController.AnimateRainbowDestroyIdle();
                            }

                            finishedTrails.Add(squareModelToRemove);
                            // With 5 targets, the fifth callback raises the count to 5 and is the
                            // one that schedules the removal sequence.
                            if (finishedTrails.Count >= positionsToRemove.Count)
                            {
                                // Removal happens one second after the last trail lands, while
                                // every reached drop plays its idle destroy animation.
                                DOTween.Sequence().AppendInterval(1f).OnComplete(() => {
                                    PlayerControlManager.Instance.OnRainbowAnimationEnd();

                                    foreach (SquareModel modelToDestroy in finishedTrails)
                                    {
                                        // Each square is unlocked before its drop is handled, and
                                        // HasDrop and HasObstacle are read now, after the wait,
                                        // rather than when the trail landed.
                                        BoardManager.Instance.UnlockSquare(modelToDestroy.pos, $"{selfCapture}ConsumeRainbow");

                                        // A square that no longer has a drop is only unlocked. An
                                        // obstructed drop is touched only when a prior obstacle
                                        // exists; it is triggered and its idle animation is reset
                                        // instead of being destroyed.
                                        if (modelToDestroy.HasDrop())
                                        {
                                            if (!modelToDestroy.HasObstacle())
                                            {
                                                // Store type before destroying drop
                                                DropType rainbowTriggeredDropType = modelToDestroy.container.drop.type;
                                                // The first callback sends the saved drop type to
                                                // the target tween; the second is left empty.
                                                DropManager.Instance.DestroyDropByRainbow(modelToDestroy.pos, () => {
                                                    TargetManager.Instance.CreateDropTween(modelToDestroy.pos, rainbowTriggeredDropType);
                                                }, () => {
                                                });

                                                // The square is triggered as hit by a power-up and
                                                // its neighbours as neighbours, so obstacles next to
                                                // each cleared drop react too.
                                                TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp);
                                                TriggerRouter.TriggerAround(modelToDestroy.pos, TriggerSource.Neighbor);
                                            }
                                            else if (ObstacleManager.Instance.GetPriorObstacle(modelToDestroy.pos) != null)
                                            {
                                                TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp);
                                                ContainerManager.Instance.GetContainerController(modelToDestroy.pos).dropController.ResetAnimation();
                                            }
                                        }
                                    }

                                    // The rainbow square itself is triggered only after all
                                    // targets, with its neighbours getting the DropDestroy source.
                                    TriggerRouter.Trigger(position, TriggerSource.PowerUp);
                                    TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy);

                                    // Half a second later input, gravity and spawners come back
                                    // and the animation entry is removed, closing the block that
                                    // opened at the top of the method.
                                    DOTween.Sequence().AppendInterval(0.5f).OnComplete(() => {
                                        StateManager.Instance.UnlockUserActions();
                                        GravityManager.Instance.EnableGravity();
                                        SpawnManager.Instance.EnableAllSpawners();
                                        AnimationTracker.Instance.UnregisterAnimation(position + " Rainbow " + position);
                                    });
                                });
                            }
                        });
                    }
                }
                else
                {
                    StateManager.Instance.UnlockUserActions();
                    GravityManager.Instance.EnableGravity();
                    SpawnManager.Instance.EnableAllSpawners();

                    TriggerRouter.Trigger(position, TriggerSource.PowerUp);
                    TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy);

                    // The gravity check at the rainbow square runs here because gravity was
                    // re-enabled only a moment earlier.
                    GravityManager.Instance.CheckSquareGravity(selfCapture);
                    AnimationTracker.Instance.UnregisterAnimation(position + " Rainbow " + position);
                }
            }, () => {
                // This second callback of AnimateRainbow rechecks gravity at the rainbow square.
                GravityManager.Instance.CheckSquareGravity(selfCapture);
            });
        }

        /// <summary>
        /// Combines two rainbows: every base square not holding a rainbow drop, empty or not, is
        /// triggered as by a power-up, in a ripple from secondaryPosition. Separately, and right
        /// away, every non-empty base square except comboPosition shakes away in a ripple from
        /// comboPosition. No squares are locked here; only input, spawners and gravity are held.
        /// </summary>
        public void ConsumeRainbowRainbow(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            SquarePosition selfCapture = comboPosition;
            // Unlike GetRainbowTriggerPositions, this list ignores locks, obstacles and drop type
            // apart from Rainbow.
            List<SquarePosition> positionsToRemove = GetRainbowComboTriggerPositions();
            StateManager.Instance.LockUserActions();
            SpawnManager.Instance.DisableAllSpawners();
            GravityManager.Instance.DisableGravity();
            AnimationTracker.Instance.RegisterAnimation(primaryPosition + " RainbowRainbow " + primaryPosition);
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowRainbow(primaryPosition, secondaryPosition, () =>
            {
                // One counter is shared by every delayed callback; the callback that brings it to
                // positionsToRemove.Count schedules the restore 0.5 seconds later.
                int completeCount = 0;
                foreach (SquarePosition positionToRemove in positionsToRemove)
                {
                    // Delay grows with distance from the secondary rainbow: a square 3 columns and
                    // 4 rows away gets Magnitude(3, 4) = 5, so 5 × 0.05 = 0.25 seconds.
                    float delay = Magnitude(positionToRemove.col - secondaryPosition.col, positionToRemove.row - secondaryPosition.row) * 0.05f;
                    DOTween.Sequence().AppendInterval(delay).OnComplete(() => {
                        CarpetManager.Instance.TryCreateCarpet(primaryPosition, positionToRemove);
                        PowerUpManager.Instance.TriggerByPowerUp(positionToRemove, "ConsumeRainbowRainbow");
                        completeCount++;

                        if (completeCount == positionsToRemove.Count)
                        {
                            DOTween.Sequence().AppendInterval(0.5f).OnComplete(() => {
                                StateManager.Instance.UnlockUserActions();
                                GravityManager.Instance.EnableGravity();
                                SpawnManager.Instance.EnableAllSpawners();
                                AnimationTracker.Instance.UnregisterAnimation(primaryPosition + " RainbowRainbow " + primaryPosition);
                            });
                        }
                    });
                }

                // These run as soon as the loop has scheduled the ripple, so both rainbow squares
                // and all walls are triggered before any delayed square.
                TriggerRouter.Trigger(primaryPosition, TriggerSource.PowerUp);
                TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp);
                BoardManager.Instance.AnimateSquareView(primaryPosition);
                BoardManager.Instance.AnimateSquareView(secondaryPosition);
                WallManager.Instance.TriggerAllWalls();
            },
            () => { });

            // This loop runs as soon as the method is called, in parallel with the combo animation
            // rather than after it.
            foreach (SquareModel squareModel in BoardManager.Instance)
            {
                if (squareModel.type == SquareType.Base && !squareModel.pos.Equals(selfCapture))
                {
                    // Magnitude returns a float, so the division is not integer division: an
                    // offset of (3, 4) gives 5 / 10 = 0.5 seconds.
                    float delay = Magnitude(squareModel.pos.col - selfCapture.col, squareModel.pos.row - selfCapture.row) / 10;
                    DOTween.Sequence().AppendInterval(delay).OnComplete(() => {
                        // Emptiness is checked when the delay expires, so a square cleared by the
                        // ripple in the meantime is not shaken.
                        if (!squareModel.IsEmpty())
                        {
                            ContainerManager.Instance.GetContainerController(squareModel).AnimateShakeAway(selfCapture, squareModel.pos, new ContainerShakeAwayParameters());
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Rainbow plus bomb: drops of the chosen type that have no obstacle are each reached by a
        /// trail and replaced by a bomb. Once all have turned, they are fired one by one in row
        /// order. Only squares and user actions are locked; gravity and spawners keep running.
        /// </summary>
        public void ConsumeRainbowBomb(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            SquarePosition selfCapture = comboPosition;
            // DropType.None is passed as the selection, with target types discarded in the
            // fallback choice.
            List<SquarePosition> targetPositions = GetRainbowTriggerPositions(DropType.None, true);
            List<SquarePosition> positionsToRemove = new List<SquarePosition>();
            foreach (SquarePosition pos in targetPositions)
            {
                SquareModel square = BoardManager.Instance.GetSquare(pos);
                // GetRainbowTriggerPositions can return squares whose obstacle allows rainbow
                // selection; those are dropped here, so only obstacle-free squares are locked and
                // converted.
                if (!square.HasObstacle())
                {
                    positionsToRemove.Add(pos);
                }
            }

            // The combo square is used as the origin of every trail.
            SquarePosition position = comboPosition;
            BoardManager.Instance.LockSquares(positionsToRemove, $"{selfCapture}ConsumeRainbowBomb");
            StateManager.Instance.LockUserActions();

            SquarePosition primaryPositionCapture = primaryPosition;
            SquarePosition secondaryPositionCapture = secondaryPosition;

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(comboPosition, () => {
                // Counts the squares that actually got a trail. Each trail callback compares
                // createdPowerups against it, so only the final arrival starts the chain.
                int trailCount = 0;
                if (positionsToRemove.Count > 0)
                {
                    // Track created powerups to determine when all animations are complete
                    List<SquarePosition> createdPowerups = new List<SquarePosition>();

                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        if (!PowerUpManager.Instance.IsPowerUp(positionToRemove))
                        {
                            // The combo square gets no trail and no bomb but stays in
                            // positionsToRemove, so it is still unlocked and passed to UsePowerUp
                            // in the chain below.
                            if (positionToRemove == selfCapture)
                            {
                                continue;
                            }

                            SquareModel squareModelToRemove = BoardManager.Instance.GetSquare(positionToRemove);

                            // Squares without a drop get no trail and are not counted, yet remain
                            // in the list for the chain.
                            if (squareModelToRemove.HasDrop() && !squareModelToRemove.HasObstacle())
                            {
                                trailCount++;
                                PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position, positionToRemove, () => {
                                    CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                                    if (ContainerManager.Instance.HasContainerAt(positionToRemove))
                                    {
                                        // Any container already at the square is removed and
                                        // destroyed before the bomb drop is created there.
                                        ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModelToRemove));
                                    }
                                    DropManager.Instance.CreateDrop(positionToRemove, DropType.Bomb, true);
                                    // The controller is looked up after CreateDrop, so it reflects
                                    // the square as it is once the bomb is placed.
                                    ContainerManager.Instance.GetContainerController(squareModelToRemove).dropController.AnimateRainbowDestroyIdle();

                                    createdPowerups.Add(positionToRemove);

                                    // The 1 second wait and the chain blast start only when every
                                    // square that got a trail has turned into a bomb.
                                    if (createdPowerups.Count == trailCount)
                                    {
                                        // One second after the last conversion the chain starts.
                                        DOTween.Sequence().AppendInterval(1f).OnComplete(() => {
                                            // Sorts positionsToRemove in place; by now the outer
                                            // loop has finished, so reordering it does not disturb
                                            // that iteration.
                                            SortSquarePositions(positionsToRemove);
                                            int interval = 0;

                                            foreach(SquarePosition pos in positionsToRemove)
                                            {
                                                // interval is read when each sequence is built, so
                                                // sorted squares fire at 0, 0.1, 0.2 … seconds; four
                                                // squares fire at 0, 0.1, 0.2 and 0.3.
                                                DOTween.Sequence().AppendInterval(interval * 0.1f).OnComplete(() => {
                                                    BoardManager.Instance.UnlockSquare(pos, $"{selfCapture}ConsumeRainbowBomb");
                                                    PowerUpManager.Instance.UsePowerUp(pos, true);
                                                });

                                                interval++;
                                            }

                                            // This one-second timer runs from the start of the
                                            // chain and does not depend on how many squares it
                                            // has.
                                            DOTween.Sequence().AppendInterval(1f).OnComplete(() => {
                                                StateManager.Instance.UnlockUserActions();
                                                // Gravity is rechecked at both squares the player
                                                // combined.
                                                GravityManager.Instance.CheckSquareGravity(primaryPositionCapture);
                                                GravityManager.Instance.CheckSquareGravity(secondaryPositionCapture);
                                            });
                                        });
                                    }
                                });
                            }
                        }
                        else
                        {
                            // A square that already holds a power-up fires right away only when
                            // gravity reports it stable. Either way it stays in positionsToRemove,
                            // so the chain reaches it again if any trail was started.
                            if (GravityManager.Instance.IsStable(positionToRemove))
                            {
                                PowerUpManager.Instance.UsePowerUp(positionToRemove);
                            }
                        }
                    }
                }
                // No trail was started, because the list was empty or held only power-ups, the
                // combo square or dropless squares. Every lock is released and input comes back at
                // once.
                if (trailCount == 0)
                {
                    BoardManager.Instance.UnlockSquares(positionsToRemove, $"{selfCapture}ConsumeRainbowBomb");
                    StateManager.Instance.UnlockUserActions();
                    GravityManager.Instance.CheckSquareGravity(primaryPositionCapture);
                    GravityManager.Instance.CheckSquareGravity(secondaryPositionCapture);
                }

                // Both combined squares are triggered straight after scheduling, before any trail
                // lands.
                TriggerRouter.Trigger(primaryPositionCapture, TriggerSource.PowerUp);
                TriggerRouter.Trigger(secondaryPositionCapture, TriggerSource.PowerUp);
            }, () => { });
        }

        /// <summary>
        /// Same flow as ConsumeRainbowBomb, under its own lock key, except that each converted drop
        /// becomes a horizontal or a vertical firework.
        /// </summary>
        public void ConsumeRainbowFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            SquarePosition selfCapture = comboPosition;
            List<SquarePosition> targetPositions = GetRainbowTriggerPositions(DropType.None, true);
            List<SquarePosition> positionsToRemove = new List<SquarePosition>();
            foreach (SquarePosition pos in targetPositions)
            {
                SquareModel square = BoardManager.Instance.GetSquare(pos);
                if (!square.HasObstacle())
                {
                    positionsToRemove.Add(pos);
                }
            }

            SquarePosition position = comboPosition;
            // The key "{combo position}ConsumeRainbowFirework" is rebuilt in both unlock calls
            // below; all three must match.
            BoardManager.Instance.LockSquares(positionsToRemove, $"{selfCapture}ConsumeRainbowFirework");
            StateManager.Instance.LockUserActions();

            SquarePosition primaryPositionCapture = primaryPosition;
            SquarePosition secondaryPositionCapture = secondaryPosition;

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(comboPosition, () => {
                int trailCount = 0;
                if (positionsToRemove.Count > 0)
                {
                    // Track created powerups to determine when all animations are complete
                    List<SquarePosition> createdPowerups = new List<SquarePosition>();

                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        if (!PowerUpManager.Instance.IsPowerUp(positionToRemove))
                        {
                            // As in the bomb combo, the combo square is skipped for conversion but
                            // still fired by the chain.
                            if (positionToRemove == selfCapture)
                            {
                                continue;
                            }

                            SquareModel squareModelToRemove = BoardManager.Instance.GetSquare(positionToRemove);

                            if (squareModelToRemove.HasDrop() && !squareModelToRemove.HasObstacle())
                            {
                                trailCount++;
                                PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position, positionToRemove, () => {
                                    CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                                    if (ContainerManager.Instance.HasContainerAt(positionToRemove))
                                    {
                                        ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModelToRemove));
                                    }

                                    // The integer overload of Random.Range excludes its upper
                                    // bound, so it returns 0 or 1 and each orientation has an even
                                    // chance.
                                    if (UnityEngine.Random.Range(0, 2) == 0)
                                    {
                                        DropManager.Instance.CreateDrop(positionToRemove, DropType.FireworkHorizontal, true);
                                    }
                                    else
                                    {
                                        DropManager.Instance.CreateDrop(positionToRemove, DropType.FireworkVertical, true);
                                    }
                                    ContainerManager.Instance.GetContainerController(squareModelToRemove).dropController.AnimateRainbowDestroyIdle();

                                    createdPowerups.Add(positionToRemove);

                                    // The chain starts only from the trail callback that brings
                                    // createdPowerups up to trailCount.
                                    if (createdPowerups.Count == trailCount)
                                    {
                                        DOTween.Sequence().AppendInterval(1f).OnComplete(() => {
                                            SortSquarePositions(positionsToRemove);
                                            int interval = 0;

                                            foreach(SquarePosition pos in positionsToRemove)
                                            {
                                                // Squares unlock and fire 0.1 seconds apart in
                                                // sorted order, top row first.
                                                DOTween.Sequence().AppendInterval(interval * 0.1f).OnComplete(() => {
                                                    BoardManager.Instance.UnlockSquare(pos, $"{selfCapture}ConsumeRainbowFirework");
                                                    PowerUpManager.Instance.UsePowerUp(pos, true);
                                                });

                                                interval++;
                                            }

                                            DOTween.Sequence().AppendInterval(1f).OnComplete(() => {
                                                StateManager.Instance.UnlockUserActions();
                                                GravityManager.Instance.CheckSquareGravity(primaryPositionCapture);
                                                GravityManager.Instance.CheckSquareGravity(secondaryPositionCapture);
                                            });
                                        });
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Existing power-ups fire immediately only on a stable square.
                            if (GravityManager.Instance.IsStable(positionToRemove))
                            {
                                PowerUpManager.Instance.UsePowerUp(positionToRemove);
                            }
                        }
                    }
                }
                // With no trails the locks are released here, because no chain will release them.
                if (trailCount == 0)
                {
                    BoardManager.Instance.UnlockSquares(positionsToRemove, $"{selfCapture}ConsumeRainbowFirework");
                    StateManager.Instance.UnlockUserActions();
                    GravityManager.Instance.CheckSquareGravity(primaryPositionCapture);
                    GravityManager.Instance.CheckSquareGravity(secondaryPositionCapture);
                }

                TriggerRouter.Trigger(primaryPositionCapture, TriggerSource.PowerUp);
                TriggerRouter.Trigger(secondaryPositionCapture, TriggerSource.PowerUp);
            }, () => { });
        }

        /// <summary>
        /// Same flow as ConsumeRainbowBomb, under its own lock key, with each converted drop
        /// becoming a plane.
        /// </summary>
        public void ConsumeRainbowPlane(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            SquarePosition selfCapture = comboPosition;
            List<SquarePosition> targetPositions = GetRainbowTriggerPositions(DropType.None, true);
            List<SquarePosition> positionsToRemove = new List<SquarePosition>();
            foreach (SquarePosition pos in targetPositions)
            {
                SquareModel square = BoardManager.Instance.GetSquare(pos);
                if (!square.HasObstacle())
                {
                    positionsToRemove.Add(pos);
                }
            }

            SquarePosition position = comboPosition;
            // The key "{combo position}ConsumeRainbowPlane" is rebuilt in both unlock calls below;
            // all three must match.
            BoardManager.Instance.LockSquares(positionsToRemove, $"{selfCapture}ConsumeRainbowPlane");
            StateManager.Instance.LockUserActions();

            SquarePosition primaryPositionCapture = primaryPosition;
            SquarePosition secondaryPositionCapture = secondaryPosition;

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbow(comboPosition, () => {
                int trailCount = 0;
                if (positionsToRemove.Count > 0)
                {
                    // Track created powerups to determine when all animations are complete
                    List<SquarePosition> createdPowerups = new List<SquarePosition>();

                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        if (!PowerUpManager.Instance.IsPowerUp(positionToRemove))
                        {
                            if (positionToRemove == selfCapture)
                            {
                                continue;
                            }

                            SquareModel squareModelToRemove = BoardManager.Instance.GetSquare(positionToRemove);

                            if (squareModelToRemove.HasDrop() && !squareModelToRemove.HasObstacle())
                            {
                                trailCount++;
                                PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrail(position, positionToRemove, () => {
                                    CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                                    if (ContainerManager.Instance.HasContainerAt(positionToRemove))
                                    {
                                        ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(squareModelToRemove));
                                    }
                                    // The plane is created with the same arguments the bomb and
                                    // firework combos use.
                                    DropManager.Instance.CreateDrop(positionToRemove, DropType.Plane, true);
                                    ContainerManager.Instance.GetContainerController(squareModelToRemove).dropController.AnimateRainbowDestroyIdle();

                                    createdPowerups.Add(positionToRemove);

                                    // The chain starts only from the trail callback that brings
                                    // createdPowerups up to trailCount.
                                    if (createdPowerups.Count == trailCount)
                                    {
                                        DOTween.Sequence().AppendInterval(1f).OnComplete(() => {
                                            SortSquarePositions(positionsToRemove);
                                            int interval = 0;

                                            foreach(SquarePosition pos in positionsToRemove)
                                            {
                                                // Squares unlock and fire 0.1 seconds apart in
                                                // sorted order.
                                                DOTween.Sequence().AppendInterval(interval * 0.1f).OnComplete(() => {
                                                    BoardManager.Instance.UnlockSquare(pos, $"{selfCapture}ConsumeRainbowPlane");
                                                    PowerUpManager.Instance.UsePowerUp(pos, true);
                                                });

                                                interval++;
                                            }

                                            DOTween.Sequence().AppendInterval(1f).OnComplete(() => {
                                                StateManager.Instance.UnlockUserActions();
                                                GravityManager.Instance.CheckSquareGravity(primaryPositionCapture);
                                                GravityManager.Instance.CheckSquareGravity(secondaryPositionCapture);
                                            });
                                        });
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Existing power-ups fire immediately only on a stable square.
                            if (GravityManager.Instance.IsStable(positionToRemove))
                            {
                                PowerUpManager.Instance.UsePowerUp(positionToRemove);
                            }
                        }
                    }
                }
                // With no trails the locks are released here, because no chain will release them.
                if (trailCount == 0)
                {
                    BoardManager.Instance.UnlockSquares(positionsToRemove, $"{selfCapture}ConsumeRainbowPlane");
                    StateManager.Instance.UnlockUserActions();
                    GravityManager.Instance.CheckSquareGravity(primaryPositionCapture);
                    GravityManager.Instance.CheckSquareGravity(secondaryPositionCapture);
                }

                TriggerRouter.Trigger(primaryPositionCapture, TriggerSource.PowerUp);
                TriggerRouter.Trigger(secondaryPositionCapture, TriggerSource.PowerUp);
            }, () => { });
        }

        /// <summary>
        /// Like ConsumeRainbow, but trails start at once with the fast trail and without the
        /// rainbow intro. Target types are not discarded, so the fallback may pick a target type.
        /// At the end only the origin itself is triggered, not its neighbours, and
        /// OnRainbowAnimationEnd is not called.
        /// </summary>
        public void ConsumeRainbowHammer(SquarePosition position, DropType selectedType)
        {
            // discardTargets keeps its default of false here.
            List<SquarePosition> positionsToRemove = GetRainbowTriggerPositions(selectedType);
            SquarePosition selfCapture = position;
            BoardManager.Instance.LockSquares(positionsToRemove, $"{selfCapture}ConsumeRainbowHammer");

            AnimationTracker.Instance.RegisterAnimation(position + " RainbowHammer " + position);

            StateManager.Instance.LockUserActions();
            SpawnManager.Instance.DisableAllSpawners();
            GravityManager.Instance.DisableGravity();
            if (positionsToRemove.Count > 0)
            {
                List<SquareModel> finishedTrails = new List<SquareModel>();
                foreach (SquarePosition positionToRemove in positionsToRemove)
                {
                    // Fast trails have the same completion contract as normal ones: each callback
                    // adds its square to finishedTrails.
                    PowerUpManager.Instance.powerUpAnimationHelper.AnimateRainbowTrailFast(position, positionToRemove, () => {
                        CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);

                        SquareModel squareModelToRemove = BoardManager.Instance.GetSquare(positionToRemove);

                        ContainerController containerController = ContainerManager.Instance.GetContainerController(squareModelToRemove);
                        // A null controller or drop controller only skips the idle animation.
                        if (containerController != null && containerController.dropController != null)
                        {
                            containerController.dropController.AnimateRainbowDestroyIdle();
                        }

                        finishedTrails.Add(squareModelToRemove);
                        // The last arriving trail schedules the one-second wait before removal.
                        if (finishedTrails.Count >= positionsToRemove.Count)
                        {
                            DOTween.Sequence().AppendInterval(1f).OnComplete(() => {
                                foreach (SquareModel modelToDestroy in finishedTrails)
                                {
                                    // Each square is unlocked before its drop is destroyed or
                                    // triggered.
                                    BoardManager.Instance.UnlockSquare(modelToDestroy.pos, $"{selfCapture}ConsumeRainbowHammer");

                                    if (modelToDestroy.HasDrop())
                                    {
                                        // Obstructed drops are only triggered and reset when a
                                        // prior obstacle exists; unobstructed ones are destroyed
                                        // and sent to the target tween.
                                        if (!modelToDestroy.HasObstacle())
                                        {
                                            // Store type before destroying drop
                                            DropType rainbowTriggeredDropType = modelToDestroy.container.drop.type;
                                            DropManager.Instance.DestroyDropByRainbow(modelToDestroy.pos, () => {
                                                TargetManager.Instance.CreateDropTween(modelToDestroy.pos, rainbowTriggeredDropType);
                                            }, () => {
                                            });

                                            TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp);
                                            TriggerRouter.TriggerAround(modelToDestroy.pos, TriggerSource.Neighbor);
                                        }
                                        else if (ObstacleManager.Instance.GetPriorObstacle(modelToDestroy.pos) != null)
                                        {
                                            TriggerRouter.Trigger(modelToDestroy.pos, TriggerSource.PowerUp);
                                            ContainerManager.Instance.GetContainerController(modelToDestroy.pos).dropController.ResetAnimation();
                                        }
                                    }
                                }

                                // Only the origin is triggered; its neighbours are not.
                                TriggerRouter.Trigger(position, TriggerSource.PowerUp);

                                // Input, gravity and spawners come back half a second after
                                // removal.
                                DOTween.Sequence().AppendInterval(0.5f).OnComplete(() => {
                                    StateManager.Instance.UnlockUserActions();
                                    GravityManager.Instance.EnableGravity();
                                    SpawnManager.Instance.EnableAllSpawners();
                                    AnimationTracker.Instance.UnregisterAnimation(position + " RainbowHammer " + position);
                                });
                            });
                        }
                    });
                }
            }
            else
            {
                // With no targets everything is restored immediately and gravity is rechecked at
                // the origin.
                StateManager.Instance.UnlockUserActions();
                GravityManager.Instance.EnableGravity();
                SpawnManager.Instance.EnableAllSpawners();

                TriggerRouter.Trigger(position, TriggerSource.PowerUp);
                GravityManager.Instance.CheckSquareGravity(selfCapture);
                AnimationTracker.Instance.UnregisterAnimation(position + " RainbowHammer " + position);
            }
        }

        /// <summary>
        /// Sorts in place by row descending, then column ascending. For example, (row 2, col 1),
        /// (row 5, col 3), (row 5, col 0) becomes (5, 0), (5, 3), (2, 1).
        /// </summary>
        private void SortSquarePositions(List<SquarePosition> positions)
        {
            positions
                .Sort((p1, p2) =>
                {
                    if (p1.row != p2.row)
                    {
                        return p2.row.CompareTo(p1.row);
                    }
                    else
                    {
                        return p1.col.CompareTo(p2.col);
                    }
                });
        }

        /// <summary>
        /// Groups candidate drops by type. Locked squares, empty squares, squares whose prior
        /// obstacle disallows rainbow selection, and power-up drops are skipped. If selectedType
        /// has drops, its list is returned. Otherwise the type with the strictly largest count
        /// wins, so ties go to whichever the dictionary enumerates first. An empty list comes back
        /// when nothing qualifies. Example: 7 red and 4 blue with no selection gives red; if red is
        /// a target and discardTargets is true, blue.
        /// </summary>
        public List<SquarePosition> GetRainbowTriggerPositions(DropType selectedType = DropType.None, bool discardTargets = false)
        {
            List<SquarePosition> selectedList = new List<SquarePosition>();

            Dictionary<DropType, List<SquarePosition>> dropTypePositions = new Dictionary<DropType, List<SquarePosition>>();

            foreach (SquareModel squareModel in BoardManager.Instance)
            {
                if (BoardManager.Instance.IsLocked(squareModel.pos))
                {
                    continue;
                }
                if (!squareModel.IsEmpty())
                {
                    // GetPriorObstacle is only asked about squares that have an obstacle, because
                    // the || short-circuits.
                    if (!squareModel.HasObstacle() || ObstacleManager.Instance.GetPriorObstacle(squareModel.pos).allowRainbowSelection)
                    {
                        if (squareModel.container.drop != null && !PowerUpManager.Instance.IsPowerUp(squareModel.container.drop))
                        {
                            DropType dropType = squareModel.container.drop.type;

                            if (!dropTypePositions.ContainsKey(dropType))
                            {
                                dropTypePositions.Add(dropType, new List<SquarePosition>());
                            }

                            dropTypePositions[dropType].Add(squareModel.pos);
                        }
                    }
                }
            }

            // The selected type wins even when another type has more drops, and the target filter
            // is not applied to it.
            if (dropTypePositions.ContainsKey(selectedType))
            {
                selectedList = dropTypePositions[selectedType];
            }
            else
            {
                int maxCount = 0;
                DropType maxCountDropType = DropType.None;
                foreach (DropType dropType in dropTypePositions.Keys)
                {
                    // discardTargets only affects the fallback choice.
                    if (discardTargets && TargetManager.Instance.IsTarget(dropType))
                    {
                        continue;
                    }

                    if (dropTypePositions[dropType].Count > maxCount)
                    {
                        maxCount = dropTypePositions[dropType].Count;
                        maxCountDropType = dropType;
                    }
                }

                if (dropTypePositions.ContainsKey(maxCountDropType))
                {
                    selectedList = dropTypePositions[maxCountDropType];
                }
            }

            // The list returned is the one stored in the per-call dictionary, so callers that sort
            // or edit it affect nothing else.
            return selectedList;
        }

        /// <summary>
        /// Collects every base square that does not hold a Rainbow drop, empty squares included,
        /// ignoring locks and obstacles.
        /// </summary>
        private List<SquarePosition> GetRainbowComboTriggerPositions()
        {
            List<SquarePosition> selectedList = new List<SquarePosition>();

            foreach (SquareModel squareModel in BoardManager.Instance)
            {
                if (squareModel.type != SquareType.Base)
                {
                    continue;
                }

                // Equivalent to "no drop, or a drop that is not a Rainbow".
                if ((squareModel.HasDrop() && squareModel.container.drop.type != DropType.Rainbow) || !squareModel.HasDrop())
                {
                    selectedList.Add(squareModel.pos);
                }
            }

            List<SquarePosition> returnList = new List<SquarePosition>();
            foreach (SquarePosition pos in selectedList)
            {
                // A second pass keeps only positions that ValidatePosition accepts and whose
                // square is Base.
                if (BoardManager.Instance.ValidatePosition(pos) && BoardManager.Instance.GetSquare(pos).type == SquareType.Base)
                {
                    returnList.Add(pos);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Euclidean length of a column/row offset; (3, 4) gives 5. Both squares are computed in
        /// int before the root.
        /// </summary>
        public float Magnitude(int col, int row)
        {
            return Mathf.Sqrt(col * col + row * row);
        }

        /// <summary>
        /// Empty, since this class has no fields to reset.
        /// </summary>
        public void Clear()
        {
        }
    }
}
