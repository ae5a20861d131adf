/*
 * Clears straight lines of board squares for firework power-ups, alone and in firework-firework
 * and bomb-firework combos. For each blast it computes the affected squares up front, locks them
 * on the board, and then acts square by square as the animation helper reports each step. Each
 * step shakes the perpendicular neighbours, removes or triggers what is on the square, wears down
 * walls and may lay carpet. The walk on a side stops after an obstacle that blocks fireworks.
 * Completion callbacks unlock squares, run gravity checks and report to the caller, and the combos
 * use them to run one gravity pass once all their lines have finished.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

namespace Match3
{
    /// <summary>
    /// Has no fields: the counters, side flags and carpet flags of a blast are locals captured by
    /// its callbacks, so blasts that overlap in time do not share them.
    /// </summary>
    public class FireworkConsumer : IPowerUpConsumer
    {
        public FireworkConsumer()
        {
        }

        /// <summary>
        /// Entry point for one firework: it starts the extra power-up effect animation, then runs
        /// the same line clearing that the combos use.
        /// </summary>
        public void ConsumeFireworkPowerUp(SquarePosition position, DropType fireworkType, bool checkGravity = true, Action boardComplete = null)
        {
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateFireworkPowerUpEffect(fireworkType, position);
            ConsumeFirework(position, fireworkType, checkGravity, boardComplete);
        }

        /// <summary>
        /// Clears one row (horizontal) or one column (vertical) through the given position. Pass
        /// checkGravity false to leave gravity to the caller. boardComplete runs after every
        /// computed square has been stepped through, or once at step index 1 when no square
        /// qualifies.
        /// </summary>
        private void ConsumeFirework(SquarePosition position, DropType fireworkType, bool checkGravity = true, Action boardComplete = null)
        {
            var positionsToRemove = GetFireworkTriggerPositions(position, fireworkType);


            // A horizontal blast with gravity also holds its origin under a separate key, which
            // the animation's first callback releases before checking gravity there.
            if (checkGravity && fireworkType == DropType.FireworkHorizontal)
            {
                BoardManager.Instance.LockSquare(position, position + "ConsumeFireworkSelf");
            }
            // The key is the origin position plus a fixed suffix. Each unlock below must build the
            // same string, or the square stays locked.
            BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumeFirework");

            // Shakes go to the neighbours across the line: above and below for a horizontal blast,
            // left and right for a vertical one.
            List<SquarePosition> shakePositions = new List<SquarePosition>();
            if (fireworkType == DropType.FireworkHorizontal)
            {
                shakePositions.Add(SquarePosition.Up);
            }
            if (fireworkType == DropType.FireworkHorizontal)
            {
                shakePositions.Add(SquarePosition.Down);
            }

            if (fireworkType == DropType.FireworkVertical)
            {
                shakePositions.Add(SquarePosition.Left);
            }
            if (fireworkType == DropType.FireworkVertical)
            {
                shakePositions.Add(SquarePosition.Right);
            }

            // triggeredCount counts squares handled during the animation steps, which drives
            // boardComplete. completeTriggeredCount counts removals that have finished, which
            // drives the vertical unlock and gravity.
            var triggeredCount = 0;
            var completeTriggeredCount = 0;

            // Once a side hits a blocking obstacle, it is set and later steps on that side do
            // nothing.
            bool failLeft = false;
            bool failRight = false;

            // A carpet under the origin spreads along both sides from the first step. Otherwise
            // each side starts carrying once it passes a square where CanCarryCarpet is true.
            bool carryCarpetLeft = false;
            bool carryCarpetRight = false;
            if (CarpetManager.Instance.HasCarpet(position))
            {
                carryCarpetLeft = true;
                carryCarpetRight = true;
            }

            List<GameObject> fireworks = new List<GameObject>();
            // The returned objects are indexed by side: element 0 is failed for negative indices
            // and element 1 for positive ones. The three callbacks are the origin callback, a
            // per-step callback taking (index, direction), and an empty one.
            fireworks = PowerUpManager.Instance.powerUpAnimationHelper.AnimateFirework(fireworkType, position,
                new Action(() =>
                {
                    // Releases the origin's own lock and runs gravity there. Only horizontal
                    // blasts with gravity took that lock.
                    if (checkGravity && fireworkType == DropType.FireworkHorizontal)
                    {
                        BoardManager.Instance.UnlockSquare(position, position + "ConsumeFireworkSelf");
                        GravityManager.Instance.CheckSquareGravity(position);
                    }
                }),
                new Action<int, int>((index, direction) =>
                {
                    // Steps on a side that has already been blocked are ignored. Index 0 is never
                    // skipped.
                    if (index < 0 && failLeft)
                    {

                    }
                    else if (index > 0 && failRight)
                    {

                    }
                    else
                    {
                        // index is an offset along the line from the origin. With a horizontal
                        // blast from col 4, index -2 targets col 2 and index 3 targets col 7. For
                        // a vertical blast the offset is counted in Up steps.
                        var orthPositionDiff = fireworkType == DropType.FireworkVertical ? SquarePosition.Up : SquarePosition.Right;
                        var destinateX = position.col + orthPositionDiff.col * index;
                        var destinateY = position.row + orthPositionDiff.row * index;

                        if (BoardManager.Instance.ValidatePosition(destinateX, destinateY))
                        {
                            var positionToRemove = SquarePosition.New(destinateX, destinateY);
                            var nextDestinateX = position.col + orthPositionDiff.col * (index + direction);
                            var nextDestinateY = position.row + orthPositionDiff.row * (index + direction);
                            var nextPositionToRemove = SquarePosition.New(nextDestinateX, nextDestinateY);
                            // Squares past a blocker or of type None are not in the precomputed
                            // list, so steps that reach them do nothing beyond the empty-list
                            // check below.
                            if (positionsToRemove.Find(p => p.Equals(positionToRemove)) != null)
                            {
                                // The obstacle is read before the square is triggered, so the
                                // blocking test further down still sees it.
                                var obstacle = ObstacleManager.Instance.GetPriorObstacle(positionToRemove);
                                foreach (var pos in shakePositions)
                                {
                                    ShakeFireworkClose(positionToRemove, pos);
                                }

                                // The flag is read before it is updated for this square, so a
                                // carpet picked up here is only laid from the next square outward.
                                // The origin (index 0) never gets carpet from this step.
                                var isCarrying = false;
                                if (index < 0)
                                {
                                    isCarrying = carryCarpetLeft;
                                }
                                else if (index > 0)
                                {
                                    isCarrying = carryCarpetRight;
                                }

                                // Releases this blast's lock before the square is triggered.
                                // Vertical blasts take it again right after, so the column stays
                                // held until all of its squares finish.
                                BoardManager.Instance.UnlockSquare(positionToRemove, position + "ConsumeFirework");
                                TriggerByFirework(position, positionToRemove, () =>
                                {
                                    // Runs when TriggerByFirework reports that the square's
                                    // removal or wait has finished.
                                    completeTriggeredCount++;

                                    // Horizontal blasts settle gravity square by square. The
                                    // origin is skipped because the origin callback above handles
                                    // it.
                                    if (checkGravity && fireworkType == DropType.FireworkHorizontal)
                                    {
                                        if (index != 0)
                                        {
                                            GravityManager.Instance.CheckSquareGravity(positionToRemove);
                                        }
                                    }
                                    else if (completeTriggeredCount == positionsToRemove.Count && fireworkType == DropType.FireworkVertical)
                                    {
                                        // Vertical blasts wait for the last completion. With 5
                                        // squares, the fifth callback unlocks all five and checks
                                        // their gravity together, so the column falls as one.
                                        BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumeFirework");
                                        if (checkGravity)
                                        {
                                            GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                                        }
                                    }
                                }, isCarrying);

                                // Keeps the column square locked until the final completion
                                // unlocks the whole list.
                                if (fireworkType == DropType.FireworkVertical)
                                {
                                    BoardManager.Instance.LockSquare(positionToRemove, position + "ConsumeFirework");
                                }

                                // A square holding an obstacle is released anyway. For a vertical
                                // blast this undoes the relock just above.
                                if (obstacle != null)
                                {
                                    BoardManager.Instance.UnlockSquare(positionToRemove, position + "ConsumeFirework");
                                }

                                // Only the origin also triggers its surroundings as a drop
                                // destroy. Every other square gets just the power-up trigger.
                                if (index == 0)
                                {
                                    TriggerRouter.Trigger(positionToRemove, TriggerSource.PowerUp);
                                    TriggerRouter.TriggerAround(positionToRemove, TriggerSource.DropDestroy);
                                }
                                else
                                {
                                    TriggerRouter.Trigger(positionToRemove, TriggerSource.PowerUp);
                                }
                                // Wears down the wall between this square and the next one in the
                                // step's direction.
                                WallManager.Instance.DecreaseWallBetween(positionToRemove, nextPositionToRemove);
                                if (index == 0)
                                {
                                    // At the origin this also reaches back the other way. If
                                    // direction is 1, the next square is origin+diff, so the
                                    // second call uses origin-diff, the neighbour on the opposite
                                    // side.
                                    WallManager.Instance.DecreaseWallBetween(positionToRemove, nextPositionToRemove - orthPositionDiff * 2);
                                }
                                BoardManager.Instance.AnimateSquareView(positionToRemove);
                                // boardComplete fires on the step that brings the handled count up
                                // to the list size. It never fires when the list is empty, which
                                // the check at the end covers.
                                triggeredCount++;
                                if (triggeredCount == positionsToRemove.Count && boardComplete != null)
                                {
                                    boardComplete();
                                }

                                // Once a side is carrying, it stays carrying for the rest of the
                                // walk.
                                if (index < 0 && !carryCarpetLeft)
                                {
                                    carryCarpetLeft = CarpetManager.Instance.CanCarryCarpet(positionToRemove);
                                }
                                else if (index > 0 && !carryCarpetRight)
                                {
                                    carryCarpetRight = CarpetManager.Instance.CanCarryCarpet(positionToRemove);
                                }

                                // A blocking obstacle ends its side: later steps there are
                                // skipped, and that side's firework object plays its fail
                                // animation. A blocker at the origin stops neither side.
                                if (obstacle != null && obstacle.blockFirework)
                                {
                                    if (index < 0)
                                    {
                                        failLeft = true;
                                        PowerUpManager.Instance.powerUpAnimationHelper.FailFirework(fireworks[0]);
                                    }
                                    else if (index > 0)
                                    {
                                        failRight = true;
                                        PowerUpManager.Instance.powerUpAnimationHelper.FailFirework(fireworks[1]);
                                    }
                                }
                            }
                        }
                        // With nothing to clear, boardComplete is still called once, at step index
                        // 1, so combo counters waiting on this blast still advance.
                        if (index == 1 && positionsToRemove.Count == 0)
                        {
                            if (boardComplete != null)
                            {
                                boardComplete();
                            }
                        }
                    }
                }),
                new Action(() =>
                {
                })
            );
        }

        /// <summary>
        /// Both fireworks' animation plays first, and all clearing happens in its callback.
        /// </summary>
        public void ConsumeFireworkFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateFireworkFirework(primaryPosition, secondaryPosition,
                new Action(() =>
                {

                    // A carpet on the combo square is copied to both swapped squares before the
                    // lines start, so lines from those squares can pick it up.
                    if (CarpetManager.Instance.HasCarpet(comboPosition))
                    {
                        CarpetManager.Instance.CreateCarpetAt(primaryPosition);
                        CarpetManager.Instance.CreateCarpetAt(secondaryPosition);
                    }

                    // Equal rows mean the pair sat side by side, which adds a vertical line
                    // through primaryPosition. Equal columns mean one sat above the other, which
                    // adds a horizontal line. A pair with neither gets only the two lines below.
                    var differ = primaryPosition - secondaryPosition;
                    if (differ.row == 0)
                    {
                        ConsumeFirework(primaryPosition, DropType.FireworkVertical);
                    }
                    else if (differ.col == 0)
                    {
                        ConsumeFirework(primaryPosition, DropType.FireworkHorizontal);
                    }
                    // Always clears a full cross (row and column) through comboPosition, on top of
                    // any line added above.
                    ConsumeFirework(comboPosition, DropType.FireworkHorizontal);
                    ConsumeFirework(comboPosition, DropType.FireworkVertical);
                })
            );
        }

        /// <summary>
        /// Clears three rows (the centre row and the ones above and below) and three columns (the
        /// centre column and its left and right neighbours) around secondaryPosition. Each part
        /// starts from its own animation callback.
        /// </summary>
        public void ConsumeBombFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition)
        {
            var positionsToRemove = GetBombFireworkPositions(secondaryPosition);
            // Each of the six lines runs without gravity and adds to one of these counters when it
            // finishes. The completion that brings both to 3 schedules the single gravity pass
            // over every line.
            var finishedHorizontalCount = 0;
            var finishedVerticalCount = 0;
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateComboBombFirework(secondaryPosition, secondaryPosition - primaryPosition,
                new Action(() =>
                {
                    // Offers carpet from the centre to all eight neighbours before the centre row
                    // is cleared.
                    CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Up);
                    CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Down);
                    CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Left);
                    CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.Right);
                    CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.TopLeft);
                    CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.TopRight);
                    CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.BottomRight);
                    CarpetManager.Instance.TryCreateCarpet(secondaryPosition, secondaryPosition + SquarePosition.BottomLeft);

                    ConsumeFirework(secondaryPosition, DropType.FireworkHorizontal, checkGravity: false, boardComplete: () =>
                    {
                        finishedHorizontalCount++;
                        if (finishedVerticalCount == 3 && finishedHorizontalCount == 3)
                        {
                            TriggerGravityBombFireworkCombo(secondaryPosition);
                        }
                    });

                }),
                new Action(() =>
                {
                    // The squares above and below the centre are triggered as power-up hits before
                    // their rows are cleared.
                    PowerUpManager.Instance.TriggerByPowerUp(secondaryPosition + SquarePosition.Up, "ConsumeBombFirework", false);
                    PowerUpManager.Instance.TriggerByPowerUp(secondaryPosition + SquarePosition.Down, "ConsumeBombFirework", false);
                    ConsumeFirework(secondaryPosition + SquarePosition.Up, DropType.FireworkHorizontal, checkGravity: false, boardComplete: () =>
                    {
                        finishedHorizontalCount++;
                        if (finishedVerticalCount == 3 && finishedHorizontalCount == 3)
                        {
                            TriggerGravityBombFireworkCombo(secondaryPosition);
                        }
                    });
                    ConsumeFirework(secondaryPosition + SquarePosition.Down, DropType.FireworkHorizontal, checkGravity: false, boardComplete: () =>
                    {
                        finishedHorizontalCount++;
                        if (finishedVerticalCount == 3 && finishedHorizontalCount == 3)
                        {
                            TriggerGravityBombFireworkCombo(secondaryPosition);
                        }
                    });
                }),
                new Action(() =>
                {
                    // Vertical lines report to the vertical counter, so the gravity pass waits for
                    // all three columns as well as all three rows.
                    ConsumeFirework(secondaryPosition, DropType.FireworkVertical, checkGravity: false, boardComplete: () =>
                    {
                        finishedVerticalCount++;
                        if (finishedVerticalCount == 3 && finishedHorizontalCount == 3)
                        {
                            TriggerGravityBombFireworkCombo(secondaryPosition);
                        }
                    });
                }),
                new Action(() =>
                {
                    ConsumeFirework(secondaryPosition + SquarePosition.Left, DropType.FireworkVertical, checkGravity: false, boardComplete: () =>
                    {
                        finishedVerticalCount++;
                        if (finishedVerticalCount == 3 && finishedHorizontalCount == 3)
                        {
                            TriggerGravityBombFireworkCombo(secondaryPosition);
                        }
                    });
                    ConsumeFirework(secondaryPosition + SquarePosition.Right, DropType.FireworkVertical, checkGravity: false, boardComplete: () =>
                    {
                        finishedVerticalCount++;
                        if (finishedVerticalCount == 3 && finishedHorizontalCount == 3)
                        {
                            TriggerGravityBombFireworkCombo(secondaryPosition);
                        }
                    });
                }),
                new Action(() =>
                {
                })
            );
        }

        /// <summary>
        /// Removes or triggers what is on one square hit by the blast from self, and later calls
        /// gravityCallback. Drops are removed through their controller's callbacks, and every other
        /// case calls back after a 0.1 second DOTween delay. Carpet is laid when carryingCarpet is
        /// set.
        /// </summary>
        private void TriggerByFirework(SquarePosition self, SquarePosition position, Action gravityCallback, bool carryingCarpet)
        {
            var square = BoardManager.Instance.GetSquare(position);
            // Squares with an obstacle are not touched here. Obstacles are handled by the
            // TriggerRouter calls in ConsumeFirework.
            if (!square.HasObstacle())
            {
                if (!PowerUpManager.Instance.IsPowerUp(position))
                {
                    if (square.HasDrop() && square.container.drop.affectedByPowerUp)
                    {
                        // Starts the drop tween for the target, then holds the square under its
                        // own key while the container is removed and its view destroyed.
                        TargetManager.Instance.CreateDropTween(square.pos, square.container.drop.type, 0f, 0f);
                        BoardManager.Instance.LockSquare(position, position + "ConsumeFireworkRemoveDrop");
                        var controller = ContainerManager.Instance.GetContainerController(square);
                        var dropType = square.container.drop.type;
                        var containerId = ContainerManager.Instance.RemoveContainerAt(square);
                        // Drops the target cannot take play the firework destroy animation, aimed
                        // by the offset from the origin. A hit at col 6 from a firework at col 2
                        // in the same row passes (4, 0). Other drops are destroyed immediately.
                        if (!TargetManager.Instance.CanAdd(dropType))
                        {
                            controller.dropController.AnimateFireworkDestroy(position.col - self.col, position.row - self.row,
                                () =>
                                {
                                    BoardManager.Instance.UnlockSquare(position, position + "ConsumeFireworkRemoveDrop");
                                }, () =>
                                {
                                    // The container is destroyed and gravity is reported only when
                                    // the view's final callback runs, not when the square is
                                    // unlocked.
                                    ContainerManager.Instance.DestroyContainerOf(containerId);
                                    gravityCallback();
                                });
                        }
                        else
                        {
                            controller.dropController.ImmediateDestroy(() =>
                            {
                                BoardManager.Instance.UnlockSquare(position, position + "ConsumeFireworkRemoveDrop");
                            }, () =>
                            {
                                ContainerManager.Instance.DestroyContainerOf(containerId);
                                gravityCallback();
                            });
                        }
                        // Hits around the square as a drop destroy, just after the drop's removal
                        // has started.
                        TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy);
                    }
                    else
                    {
                        // An empty square, or a drop not affected by power-ups, only waits before
                        // reporting, so the completion counts still reach their totals.
                        DOTween.Sequence().AppendInterval(0.1f).OnComplete(() =>
                        {
                            gravityCallback();
                        });
                    }
                }
                else
                {
                    // A power-up on the square is fired only while its square is stable under
                    // gravity. Either way the callback still comes after the delay.
                    if (GravityManager.Instance.IsStable(position))
                    {
                        PowerUpManager.Instance.UsePowerUp(position);
                    }
                    DOTween.Sequence().AppendInterval(0.1f).OnComplete(() =>
                    {
                        gravityCallback();
                    });
                }
            }
            else
            {
                DOTween.Sequence().AppendInterval(0.1f).OnComplete(() =>
                {
                    gravityCallback();
                });
            }

            // Carpet is laid whatever branch was taken, including on obstacle squares.
            if (carryingCarpet)
            {
                CarpetManager.Instance.CreateCarpetAt(position);
            }
        }

        /// <summary>
        /// Runs gravity once for the whole bomb-firework area after a 0.7 second delay. The squares
        /// are recomputed at that point, so blockers that have since been cleared no longer cut the
        /// lines short.
        /// </summary>
        private void TriggerGravityBombFireworkCombo(SquarePosition centerPosition)
        {
            DOTween.Sequence().AppendInterval(0.7f).OnComplete(() =>
            {
                List<SquarePosition> positions = GetFireworkTriggerPositions(centerPosition, DropType.FireworkHorizontal);
                // The centre is already in the first list, so it appears twice here, as do squares
                // where rows and columns cross.
                positions.Add(centerPosition);
                positions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Up, DropType.FireworkHorizontal));
                positions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Down, DropType.FireworkHorizontal));

                positions.AddRange(GetFireworkTriggerPositions(centerPosition, DropType.FireworkVertical));
                positions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Left, DropType.FireworkVertical));
                positions.AddRange(GetFireworkTriggerPositions(centerPosition + SquarePosition.Right, DropType.FireworkVertical));

                GravityManager.Instance.CheckSquareGravities(positions);
            });
        }

        /// <summary>
        /// Plays a shake toward diffPos on the neighbour of center. Only drops on squares without
        /// an obstacle, or movable obstacles, react. Invalid positions and squares without a
        /// container controller are skipped.
        /// </summary>
        public void ShakeFireworkClose(SquarePosition center, SquarePosition diffPos)
        {
            var pos = center + diffPos;
            if (BoardManager.Instance.ValidatePosition(pos))
            {
                var square = BoardManager.Instance.GetSquare(pos);
                var controller = ContainerManager.Instance.GetContainerController(square);
                if (controller != null)
                {
                    if (square.HasDrop() && !square.HasObstacle())
                    {
                        controller.AnimateFireworkShake(pos, diffPos.col, diffPos.row);
                    }
                    else if (square.HasObstacle() && square.container.GetPriorObstacle().isMovable)
                    {
                        controller.AnimateFireworkShake(pos, diffPos.col, diffPos.row);
                    }
                }
            }
        }

        /// <summary>
        /// Lists the squares a firework at self would reach: self first, then outward to the right
        /// and left (or up and down). Each walk stops after a square whose prior obstacle blocks
        /// fireworks, and that square is still included.
        /// </summary>
        private List<SquarePosition> GetFireworkTriggerPositions(SquarePosition self, DropType primaryType)
        {
            var positionsToRemove = new List<SquarePosition>();
            positionsToRemove.Add(self);

            if (primaryType == DropType.FireworkHorizontal)
            {
                // The bounds stop at the level edge. With width 9 and col 3, at most 5 squares to
                // the right and 3 to the left are walked.
                var maxRight = LevelManager.Instance.currentLevel.width - self.col - 1;
                var maxLeft = self.col;

                var tempPosition = SquarePosition.New(self.col, self.row);
                for (int i = 0; i < maxRight; i++)
                {
                    tempPosition = tempPosition + SquarePosition.Right;
                    positionsToRemove.Add(tempPosition);
                    if (BoardManager.Instance.GetSquare(tempPosition).HasObstacle() && ObstacleManager.Instance.GetPriorObstacle(tempPosition).blockFirework)
                    {
                        break;
                    }
                }
                var tempLeftPosition = SquarePosition.New(self.col, self.row);
                for (int i = 0; i < maxLeft; i++)
                {
                    tempLeftPosition = tempLeftPosition + SquarePosition.Left;
                    positionsToRemove.Add(tempLeftPosition);
                    if (BoardManager.Instance.GetSquare(tempLeftPosition).HasObstacle() && ObstacleManager.Instance.GetPriorObstacle(tempLeftPosition).blockFirework)
                    {
                        break;
                    }
                }
            }
            else if (primaryType == DropType.FireworkVertical)
            {
                var maxUp = LevelManager.Instance.currentLevel.height - self.row - 1;
                var maxDown = self.row;

                var tempUpPosition = SquarePosition.New(self.col, self.row);
                for (int i = 0; i < maxUp; i++)
                {
                    tempUpPosition = tempUpPosition + SquarePosition.Up;
                    positionsToRemove.Add(tempUpPosition);
                    if (BoardManager.Instance.GetSquare(tempUpPosition).HasObstacle() && ObstacleManager.Instance.GetPriorObstacle(tempUpPosition).blockFirework)
                    {
                        break;
                    }
                }

                var tempDownPosition = SquarePosition.New(self.col, self.row);
                for (int i = 0; i < maxDown; i++)
                {
                    tempDownPosition = tempDownPosition + SquarePosition.Down;
                    positionsToRemove.Add(tempDownPosition);
                    if (BoardManager.Instance.GetSquare(tempDownPosition).HasObstacle() && ObstacleManager.Instance.GetPriorObstacle(tempDownPosition).blockFirework)
                    {
                        break;
                    }
                }
            }

            // Keeps only valid positions whose square type is not None, so holes in the board
            // layout are never locked or triggered.
            var result = new List<SquarePosition>();
            foreach (var pos in positionsToRemove)
            {
                if (BoardManager.Instance.ValidatePosition(pos) &&
                    BoardManager.Instance.GetSquare(pos).type != SquareType.None)
                {
                    result.Add(pos);
                }
            }
            return result;
        }

        /// <summary>
        /// The 3 by 3 block around self, clipped to valid squares that are not of type None.
        /// </summary>
        private List<SquarePosition> GetBombFireworkPositions(SquarePosition self)
        {
            var positionsToRemove = new List<SquarePosition>();
            positionsToRemove.Add(self);
            positionsToRemove.Add(self + SquarePosition.Up);
            positionsToRemove.Add(self + SquarePosition.TopLeft);
            positionsToRemove.Add(self + SquarePosition.TopRight);
            positionsToRemove.Add(self + SquarePosition.Left);
            positionsToRemove.Add(self + SquarePosition.Right);
            positionsToRemove.Add(self + SquarePosition.BottomLeft);
            positionsToRemove.Add(self + SquarePosition.BottomRight);
            positionsToRemove.Add(self + SquarePosition.Down);

            var result = new List<SquarePosition>();
            foreach (var position in positionsToRemove)
            {
                if (BoardManager.Instance.ValidatePosition(position) &&
                    BoardManager.Instance.GetSquare(position).type != SquareType.None)
                {
                    result.Add(position);
                }
            }
            return result;
        }

        /// <summary>
        /// Holds no state between blasts, so there is nothing to reset.
        /// </summary>
        public void Clear()
        {

        }
    }
}
