/*
 * Carries out a bomb power-up on the board. Squares in growing rings around a center are locked,
 * then handed to an animation helper as stage callbacks that unlock and clear each ring, trigger
 * walls, shake the outermost ring and finally ask gravity to refill the cleared positions.
 * ConsumeBomb clears two rings and shakes a third, while ConsumeBombBomb, for two combined bombs,
 * clears three rings around the combo position and shakes a fourth. Each square is cleared through
 * TriggerByBomb, which removes a drop or sets off a power-up and then triggers the square. Each
 * lock uses a string key built from a position and a label, and the matching unlock must pass the
 * same key.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3 {
    public class BombConsumer : IPowerUpConsumer {
        public BombConsumer() {
        }

        /// <summary>
        /// Sets off one bomb at position. positionsToRemove is built before any animation runs, so
        /// it lists the first and second ring squares that were on the board and not holes at this
        /// moment.
        /// </summary>
        public void ConsumeBomb(SquarePosition position) {
            var positionsToRemove = GetBombTriggerPositions(position);

            // The center and the first two rings are locked under one shared key, position +
            // "ConsumeBombInit", and every unlock below repeats exactly that key. The third ring
            // is not locked, since it is only shaken.
            BoardManager.Instance.LockSquare(position, position + "ConsumeBombInit");
            foreach (var ring1Position in GetFirstRingForBomb(position)) {
                BoardManager.Instance.LockSquare(ring1Position, position + "ConsumeBombInit");
            }

            foreach (var ring2Position in GetSecondRingForBomb(position)) {
                BoardManager.Instance.LockSquare(ring2Position, position + "ConsumeBombInit");
            }

            // The callbacks are given to AnimateBomb in stage order: center, first ring, second
            // ring, third-ring shake, gravity, then an empty one. When each one fires is decided
            // by the animation helper. For a single bomb the parameters callback does nothing.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimateBomb(position,
                parameters => {  },
                () => {
                    // The center is triggered as a power-up source here but stays locked until the
                    // next stage callback unlocks it.
                    BoardManager.Instance.AnimateSquareView(position);
                    TriggerRouter.Trigger(position, TriggerSource.PowerUp);
                },
                () => {
                    BoardManager.Instance.UnlockSquare(position, position + "ConsumeBombInit");
                    // Each ring square is unlocked right before TriggerByBomb runs on it, because
                    // TriggerByBomb removes a drop or fires a power-up only when IsLocked reports
                    // the square free. Swapping the two calls would leave those squares untouched.
                    foreach (var ring1Position in GetFirstRingForBomb(position)) {
                        BoardManager.Instance.UnlockSquare(ring1Position, position + "ConsumeBombInit");
                        TriggerByBomb(1, position, ring1Position, "ConsumeBomb");
                    }

                    // Walls are triggered ring by ring, in the same callback that clears the
                    // squares of that ring.
                    WallManager.Instance.TriggerBaseWallPositions(position);
                    WallManager.Instance.TriggerFirstRingWallPositions(position);
                },
                () => {
                    foreach (var ring2Position in GetSecondRingForBomb(position)) {
                        BoardManager.Instance.UnlockSquare(ring2Position, position + "ConsumeBombInit");
                        TriggerByBomb(2, position, ring2Position, "ConsumeBomb");
                    }
                    WallManager.Instance.TriggerSecondRingWallPositions(position);
                },
                () => {
                    // The third ring is only shaken. ShakeByBomb plays the stage-3 animation on
                    // drops without removing them, and these squares were never locked.
                    foreach (var ring3Position in GetThirdRingForBomb(position)) {
                        ShakeByBomb(3, position, ring3Position, "ConsumeBomb");
                    }
                },
                () => {
                    // The center is added last, so gravity checks the center plus every listed
                    // first and second ring square, e.g. 1 + 8 + 12 = 21 positions for a bomb away
                    // from any edge or hole.
                    positionsToRemove.Add(position);
                    GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                },
                () => {});
        }

        /// <summary>
        /// Sets off two combined bombs. The blast rings are centred on comboPosition, while the
        /// animation starts at secondaryPosition and is given the direction secondaryPosition -
        /// primaryPosition. Both bomb squares and all three rings are locked under the key
        /// comboPosition + "ConsumeBombBombInit".
        /// </summary>
        public void ConsumeBombBomb(SquarePosition primaryPosition, SquarePosition secondaryPosition, SquarePosition comboPosition) {
            var positionsToRemove = GetBombBombTriggerPositions(comboPosition);

            BoardManager.Instance.LockSquare(primaryPosition, comboPosition + "ConsumeBombBombInit");
            BoardManager.Instance.LockSquare(secondaryPosition, comboPosition + "ConsumeBombBombInit");
            foreach (var ring1Position in GetFirstRingForBomb(comboPosition)) {
                BoardManager.Instance.LockSquare(ring1Position, comboPosition + "ConsumeBombBombInit");
            }

            foreach (var ring2Position in GetSecondRingForBomb(comboPosition)) {
                BoardManager.Instance.LockSquare(ring2Position, comboPosition + "ConsumeBombBombInit");
            }

            // Unlike the single bomb, the third ring is locked as well, because here it is cleared
            // rather than shaken.
            foreach (var ring3Position in GetThirdRingForBomb(comboPosition)) {
                BoardManager.Instance.LockSquare(ring3Position, comboPosition + "ConsumeBombBombInit");
            }

            PowerUpManager.Instance.powerUpAnimationHelper.AnimateBombBomb(secondaryPosition, (secondaryPosition - primaryPosition),
                parameters => {
                    // The first parameters callback shakes squares near secondaryPosition with
                    // whatever parameters the animation helper supplies; the second does nothing.
                    PowerUpManager.Instance.ShakeAllClose(secondaryPosition, parameters);
                },
                parameters => { },
                () => {
                    BoardManager.Instance.AnimateSquareView(secondaryPosition);
                    TriggerRouter.Trigger(secondaryPosition, TriggerSource.PowerUp);
                },
                () => {
                    // Both bomb squares are unlocked together with the first ring, before any
                    // first-ring square is triggered.
                    BoardManager.Instance.UnlockSquare(primaryPosition, comboPosition + "ConsumeBombBombInit");
                    BoardManager.Instance.UnlockSquare(secondaryPosition, comboPosition + "ConsumeBombBombInit");
                    foreach (var ring1Position in GetFirstRingForBomb(comboPosition)) {
                        BoardManager.Instance.UnlockSquare(ring1Position, comboPosition + "ConsumeBombBombInit");
                        TriggerByBomb(1, comboPosition, ring1Position, "ConsumeBombBomb");
                    }

                    WallManager.Instance.TriggerBaseWallPositions(comboPosition);
                    WallManager.Instance.TriggerFirstRingWallPositions(comboPosition);
                },
                () => {
                    foreach (var ring2Position in GetSecondRingForBomb(comboPosition)) {
                        BoardManager.Instance.UnlockSquare(ring2Position, comboPosition + "ConsumeBombBombInit");
                        TriggerByBomb(2, comboPosition, ring2Position, "ConsumeBombBomb");
                    }
                    WallManager.Instance.TriggerSecondRingWallPositions(comboPosition);
                },
                () => {
                    // The third ring is unlocked and triggered at stage 3 and its walls are
                    // triggered, which the single bomb never does.
                    foreach (var ring3Position in GetThirdRingForBomb(comboPosition)) {
                        BoardManager.Instance.UnlockSquare(ring3Position, comboPosition + "ConsumeBombBombInit");
                        TriggerByBomb(3, comboPosition, ring3Position, "ConsumeBombBomb");
                    }
                    WallManager.Instance.TriggerThirdRingWallPositions(comboPosition);
                },
                () => {
                    // The fourth ring is only shaken, with the stage-4 animation.
                    foreach (var ring4Position in GetFourthRingForBomb(comboPosition)) {
                        ShakeByBomb(4, comboPosition, ring4Position, "ConsumeBombBomb");
                    }
                },
                () => {
                    // Gravity gets the three cleared rings plus secondaryPosition, up to 8 + 12 +
                    // 16 + 1 = 37 positions away from edges and holes.
                    positionsToRemove.Add(secondaryPosition);
                    GravityManager.Instance.CheckSquareGravities(positionsToRemove);
                },
                () => {});
        }

        /// <summary>
        /// Clears one square for a blast. stage selects the destroy animation, bombPosition is the
        /// blast center used for the animation and the carpet, and source labels the lock key.
        /// Locked squares and squares with an obstacle skip drop and power-up handling, but the
        /// closing trigger, carpet attempt and view animation run for every position.
        /// </summary>
        private void TriggerByBomb(int stage, SquarePosition bombPosition, SquarePosition position, string source = "") {
            if (!BoardManager.Instance.IsLocked(position)) {
                var square = BoardManager.Instance.GetSquare(position);

                if (!square.HasObstacle()) {
                    if (!PowerUpManager.Instance.IsPowerUp(position)) {
                        // Only drops flagged affectedByPowerUp are removed; other drops stay in
                        // place.
                        if (square.HasDrop() && square.container.drop.affectedByPowerUp) {
                            TargetManager.Instance.CreateDropTween(square.pos, square.container.drop.type);
                            // The square is locked under position + source until the destroy
                            // animation's first callback unlocks it with the same key.
                            BoardManager.Instance.LockSquare(position, position + source);

                            // The controller and drop type are read first, and the id returned by
                            // RemoveContainerAt is kept, so the callbacks can still finish the
                            // drop and destroy its container by id after removal.
                            var container = ContainerManager.Instance.GetContainerController(square);
                            var dropType = square.container.drop.type;
                            var containerId = ContainerManager.Instance.RemoveContainerAt(square);
                            // When CanAdd is false for this drop type, the staged bomb animation
                            // plays with the true flag; when it is true, the drop is destroyed at
                            // once. In both branches the first callback unlocks the square and the
                            // second destroys the container.
                            if (!TargetManager.Instance.CanAdd(dropType)) {
                                container.dropController.AnimateBombStageDestroy(stage, true, bombPosition, position,
                                    () => {
                                        BoardManager.Instance.UnlockSquare(position, position + source);
                                    },
                                    () => {
                                        ContainerManager.Instance.DestroyContainerOf(containerId);
                                    });
                            } else {
                                container.dropController.ImmediateDestroy(
                                    () => {
                                        BoardManager.Instance.UnlockSquare(position, position + source);
                                    },
                                    () => {
                                        ContainerManager.Instance.DestroyContainerOf(containerId);
                                    });
                            }
                            // Neighbours are triggered as a drop destroy, once for each removed
                            // drop.
                            TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy);
                        }
                    } else if (GravityManager.Instance.IsStable(position)) {
                        PowerUpManager.Instance.UsePowerUp(position);
                    }
                }
            }

            //powerup can be destroyed even if the obstacle is in front
            TriggerRouter.Trigger(position, TriggerSource.PowerUp);
            // A carpet is tried from the bomb center to this square on every call, even when the
            // square was locked or blocked.
            CarpetManager.Instance.TryCreateCarpet(bombPosition, position);
            BoardManager.Instance.AnimateSquareView(position);
        }

        /// <summary>
        /// Plays a drop's stage animation with the false flag and empty callbacks, so the drop is
        /// animated but never removed, locked or unlocked. Locked squares and squares with an
        /// obstacle are skipped.
        /// </summary>
        private void ShakeByBomb(int stage, SquarePosition bombPosition, SquarePosition position, string source = "") {
            if (!BoardManager.Instance.IsLocked(position)) {
                var square = BoardManager.Instance.GetSquare(position);

                if (square.HasDrop() && !square.HasObstacle()) {
                    var container = ContainerManager.Instance.GetContainerController(square);
                    container.dropController.AnimateBombStageDestroy(stage, false, bombPosition, position, () => { }, () => { });
                }
            }
        }

        /// <summary>
        /// Squares a single bomb clears: the first ring, then the second, up to 8 + 12 = 20. The
        /// center is not included; ConsumeBomb adds it.
        /// </summary>
        private List<SquarePosition> GetBombTriggerPositions(SquarePosition self) {
            var result = new List<SquarePosition>();

            result.AddRange(GetFirstRingForBomb(self));
            result.AddRange(GetSecondRingForBomb(self));
            return result;
        }

        /// <summary>
        /// Squares the combined bombs clear: rings one to three around the combo, up to 8 + 12 + 16
        /// = 36, without the bomb squares.
        /// </summary>
        private List<SquarePosition> GetBombBombTriggerPositions(SquarePosition self) {
            var result = new List<SquarePosition>();

            result.AddRange(GetFirstRingForBomb(self));
            result.AddRange(GetSecondRingForBomb(self));
            result.AddRange(GetThirdRingForBomb(self));
            return result;
        }

        /// <summary>
        /// Eight neighbours, one step in each straight and diagonal direction.
        /// </summary>
        private List<SquarePosition> GetFirstRingForBomb(SquarePosition self) {
            var allPositions = new List<SquarePosition>();
            allPositions.Add(self + SquarePosition.Up);
            allPositions.Add(self + SquarePosition.TopLeft);
            allPositions.Add(self + SquarePosition.TopRight);
            allPositions.Add(self + SquarePosition.Left);
            allPositions.Add(self + SquarePosition.BottomLeft);
            allPositions.Add(self + SquarePosition.Right);
            allPositions.Add(self + SquarePosition.BottomRight);
            allPositions.Add(self + SquarePosition.Down);

            var validPositions = new List<SquarePosition>();
            foreach (var position in allPositions) {
                // && short-circuits, so GetSquare is only called for positions that
                // ValidatePosition accepts. Off-board positions and holes are dropped, so rings
                // near an edge come out shorter. Every ring repeats this filter.
                if (BoardManager.Instance.ValidatePosition(position) && BoardManager.Instance.GetSquare(position).type != SquareType.Hole) {
                    validPositions.Add(position);
                }
            }

            return validPositions;
        }

        /// <summary>
        /// Twelve offsets: two steps along each straight direction, and each diagonal combined with
        /// one straight step on either side of it. The doubled diagonals are left to the third
        /// ring.
        /// </summary>
        private List<SquarePosition> GetSecondRingForBomb(SquarePosition self) {
            var allPositions = new List<SquarePosition>();

            allPositions.Add(self + SquarePosition.Up * 2);
            allPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Up);
            allPositions.Add(self + SquarePosition.TopRight + SquarePosition.Up);

            allPositions.Add(self + SquarePosition.Left * 2);
            allPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Left);
            allPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Left);

            allPositions.Add(self + SquarePosition.Right * 2);
            allPositions.Add(self + SquarePosition.TopRight + SquarePosition.Right);
            allPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Right);

            allPositions.Add(self + SquarePosition.Down * 2);
            allPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Down);
            allPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Down);

            var validPositions = new List<SquarePosition>();
            foreach (var position in allPositions) {
                if (BoardManager.Instance.ValidatePosition(position) && BoardManager.Instance.GetSquare(position).type != SquareType.Hole) {
                    validPositions.Add(position);
                }
            }

            return validPositions;
        }

        /// <summary>
        /// Sixteen offsets: three straight steps in each direction, each diagonal plus two straight
        /// steps on either side of it, and each diagonal doubled.
        /// </summary>
        private List<SquarePosition> GetThirdRingForBomb(SquarePosition self) {
            var allPositions = new List<SquarePosition>();

            allPositions.Add(self + SquarePosition.Up * 3);
            allPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Up * 2);
            allPositions.Add(self + SquarePosition.TopRight + SquarePosition.Up * 2);

            allPositions.Add(self + SquarePosition.Left * 3);
            allPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Left * 2);
            allPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Left * 2);

            allPositions.Add(self + SquarePosition.Right * 3);
            allPositions.Add(self + SquarePosition.TopRight + SquarePosition.Right * 2);
            allPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Right * 2);

            allPositions.Add(self + SquarePosition.Down * 3);
            allPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Down * 2);
            allPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Down * 2);

            // The doubled diagonals fill the corners that the second ring leaves open.
            allPositions.Add(self + SquarePosition.TopLeft * 2);
            allPositions.Add(self + SquarePosition.TopRight * 2);
            allPositions.Add(self + SquarePosition.BottomLeft * 2);
            allPositions.Add(self + SquarePosition.BottomRight * 2);

            var validPositions = new List<SquarePosition>();
            foreach (var position in allPositions) {
                if (BoardManager.Instance.ValidatePosition(position) && BoardManager.Instance.GetSquare(position).type != SquareType.Hole) {
                    validPositions.Add(position);
                }
            }

            return validPositions;
        }

        /// <summary>
        /// Twenty offsets, only shaken by the combined bombs: four straight steps (one plus three),
        /// each diagonal plus three straight steps on either side of it, and each doubled diagonal
        /// plus one straight step on either side.
        /// </summary>
        private List<SquarePosition> GetFourthRingForBomb(SquarePosition self) {
            var allPositions = new List<SquarePosition>();

            allPositions.Add(self + SquarePosition.Up + SquarePosition.Up * 3);
            allPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Up * 3);
            allPositions.Add(self + SquarePosition.TopRight + SquarePosition.Up * 3);

            allPositions.Add(self + SquarePosition.Left + SquarePosition.Left * 3);
            allPositions.Add(self + SquarePosition.TopLeft + SquarePosition.Left * 3);
            allPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Left * 3);

            allPositions.Add(self + SquarePosition.Right + SquarePosition.Right * 3);
            allPositions.Add(self + SquarePosition.TopRight + SquarePosition.Right * 3);
            allPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Right * 3);

            allPositions.Add(self + SquarePosition.Down + SquarePosition.Down * 3);
            allPositions.Add(self + SquarePosition.BottomLeft + SquarePosition.Down * 3);
            allPositions.Add(self + SquarePosition.BottomRight + SquarePosition.Down * 3);

            allPositions.Add(self + SquarePosition.TopLeft * 2 + SquarePosition.Up);
            allPositions.Add(self + SquarePosition.TopLeft * 2 + SquarePosition.Left);

            allPositions.Add(self + SquarePosition.TopRight * 2 + SquarePosition.Up);
            allPositions.Add(self + SquarePosition.TopRight * 2 + SquarePosition.Right);

            allPositions.Add(self + SquarePosition.BottomLeft * 2 + SquarePosition.Down);
            allPositions.Add(self + SquarePosition.BottomLeft * 2 + SquarePosition.Left);

            allPositions.Add(self + SquarePosition.BottomRight * 2 + SquarePosition.Down);
            allPositions.Add(self + SquarePosition.BottomRight * 2 + SquarePosition.Right);

            var validPositions = new List<SquarePosition>();
            foreach (var position in allPositions) {
                if (BoardManager.Instance.ValidatePosition(position) && BoardManager.Instance.GetSquare(position).type != SquareType.Hole) {
                    validPositions.Add(position);
                }
            }

            return validPositions;
        }

        /// <summary>
        /// The consumer holds no state, so there is nothing to clear.
        /// </summary>
        public void Clear() {
        }
    }
}
