/*
 * Resolves plane power-ups on the match-3 board: a lone plane, and a plane combined with a
 * firework, a bomb or a second plane. Each entry point picks the squares around the plane and one
 * or more landing targets, and locks them. It then hands a chain of callbacks to
 * powerUpAnimationHelper, and those callbacks unlock the squares, trigger power-ups, lay carpets,
 * hit walls and run gravity checks. Targets come from GetTargetForPlane, which scores every free
 * square with GetTargetScoreForSquare and picks at random among the highest scorers.
 * selectedPlaneTargets is shared by all planes in flight: a square is added when chosen and
 * removed when its plane lands, so two live planes never pick the same square.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Consumer for the plane power-up and its combos. One instance holds the shared set of targets
    /// that planes in flight have already claimed.
    /// </summary>
    public class PlaneConsumer : IPowerUpConsumer
    {
        /// <summary>
        /// Factor applied when an obstacle, drop, cookie, gnome or block counts toward the level
        /// goal. For example, a targeted Box1 scores 114 × 100 = 11400 instead of 114.
        /// </summary>
        private readonly int targetMultiplier = 100;
        /// <summary>
        /// Used as a set: only the keys matter, and every stored value is true. GetTargetForPlane
        /// skips these keys, and each landing callback removes its own key again.
        /// </summary>
        private Dictionary<SquarePosition, bool> selectedPlaneTargets = new Dictionary<SquarePosition, bool>();

        public PlaneConsumer()
        {
        }

        /// <summary>
        /// Fires one plane from position. It clears the plane's own square and its orthogonal
        /// neighbours, then flies to a scored target, plus one extra flight when the double-plane
        /// booster is on.
        /// </summary>
        public void ConsumePlane(SquarePosition position)
        {

            // Holds the plane's square plus up to four orthogonal neighbours. Only squares that
            // are on the board and not Void are kept.
            List<SquarePosition> positionsToRemove = GetPlaneTriggerPositions(position);
            // The lock key is the position text plus a fixed suffix. The explosion callback in
            // SinglePlane unlocks with the very same string, so the two must stay in step.
            BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneExplosion");
            SinglePlane(position, positionsToRemove);

            //If Double Action is active then we'll try another plane round
            if (BoosterManager.Instance.IsDoublePlaneActive())
            {
                // The extra plane waits 0.15 seconds and gets an empty list, so it only hits its
                // own target and never triggers the neighbours a second time. Its target is chosen
                // when it fires. At that point the first plane's target is still in
                // selectedPlaneTargets, so it picks a different square unless nothing else is
                // free.
                DOTween
                    .Sequence()
                    .AppendInterval(0.15f)
                    .OnComplete(() =>
                    {
                        SinglePlane(position, new List<SquarePosition>());
                    });
            }
        }

        /// <summary>
        /// Chooses a target, claims it, and runs one plane animation from position to that target.
        /// positionsToRemove is the set of squares this flight clears at take-off; it is empty for
        /// booster flights.
        /// </summary>
        private void SinglePlane(SquarePosition position, List<SquarePosition> positionsToRemove)
        {
            SquarePosition targetPosition = GetTargetForPlane(position);
            // The square is claimed at once, so any GetTargetForPlane call made before this plane
            // lands skips it.
            selectedPlaneTargets[targetPosition] = true;

            // The target is only locked while the board state is not Complete.
            if (StateManager.Instance.state != BoardState.Complete)
            {
                BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");
            }

            // The animation key joins origin and target. The landing callback unregisters the
            // identical string, so the tracker sees this flight as running until it lands.
            AnimationTracker.Instance.RegisterAnimation(position + " Plane " + targetPosition);
            // The callbacks are given in this order: shake nearby squares, animate the origin
            // square, explode the neighbours, run gravity on the neighbours, run gravity on the
            // origin, and land on the target.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(position, targetPosition, true, false, false,
                parameters => { PowerUpManager.Instance.ShakeAllAway(position, parameters); },
                () => { BoardManager.Instance.AnimateSquareView(position); },
                () =>
                {
                    // Frees the neighbours with the same key used when they were locked, then
                    // triggers each one.
                    BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumePlaneExplosion");

                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        // A carpet may spread from the plane's square to each cleared square
                        // before that square is triggered.
                        CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                        PowerUpManager.Instance.TriggerByPowerUp(positionToRemove, "ConsumePlane");
                    }

                    // Only walls around the plane's own square are hit here. The ConsumePlanePlane
                    // path also hits the first ring.
                    WallManager.Instance.TriggerBaseWallPositions(position);
                },
                () => { GravityManager.Instance.CheckSquareGravities(positionsToRemove); },
                () => { GravityManager.Instance.CheckSquareGravity(position); },
                () =>
                {
                    // On landing the target is freed first, then its destroy effect plays and it
                    // is taken out of selectedPlaneTargets so later planes may choose it again.
                    BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");

                    PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlaneTargetDestroy(targetPosition);

                    selectedPlaneTargets.Remove(targetPosition);

                    CarpetManager.Instance.TryCreateCarpet(position, targetPosition);
                    // The target is triggered with the extra true flag that landings pass, unlike
                    // the neighbour triggers.
                    PowerUpManager.Instance.TriggerByPowerUp(targetPosition, "ConsumePlaneTargetDestroy", true);
                    AnimationTracker.Instance.UnregisterAnimation(position + " Plane " + targetPosition);
                });
        }

        /// <summary>
        /// A plane that carries a firework. The blast is centred on comboPosition, and when the
        /// plane lands it sets off a firework of fireworkType on the target.
        /// </summary>
        public void ConsumePlaneFirework(SquarePosition planePosition, SquarePosition fireworkPosition,
            DropType fireworkType, SquarePosition comboPosition)
        {
            SquareModel planeSquare = BoardManager.Instance.GetSquare(planePosition);
            SquareModel fireworkSquare = BoardManager.Instance.GetSquare(fireworkPosition);

            SquarePosition position = comboPosition;
            // The neighbours are taken around comboPosition, not around either source square.
            List<SquarePosition> positionsToRemove = GetPlaneTriggerPositions(comboPosition);

            BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneFireworkTarget");
            SquarePosition targetPosition = GetTargetForPlane(comboPosition);
            selectedPlaneTargets[targetPosition] = true;
            // Unlike SinglePlane, this path locks the target whatever the board state.
            BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");

            //If Double Action is active then we'll try another plane round
            if (BoosterManager.Instance.IsDoublePlaneActive())
            {
                // The booster flight starts at once, with no delay. This target is already
                // claimed, so the booster plane goes for another square.
                SinglePlane(position, new List<SquarePosition>());
            }

            // The fifth flag is true here, while the bomb combo sets the fourth flag instead. The
            // helper uses these flags to tell the two payloads apart.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(position, targetPosition, true, false, true,
                parameters => { PowerUpManager.Instance.ShakeAllAway(position, parameters); },
                () => { BoardManager.Instance.AnimateSquareView(position); },
                () =>
                {
                    BoardManager.Instance.UnlockSquares(positionsToRemove,
                        position + "ConsumePlaneFireworkTarget");

                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                        PowerUpManager.Instance.TriggerByPowerUp(positionToRemove, "ConsumePlaneFirework");
                    }

                    WallManager.Instance.TriggerBaseWallPositions(position);
                    // After the neighbours, the combo square itself is triggered as a power-up
                    // source, and the squares around it as neighbours.
                    TriggerRouter.Trigger(position, TriggerSource.PowerUp);
                    TriggerRouter.TriggerAround(position, TriggerSource.Neighbor);
                },
                () => { GravityManager.Instance.CheckSquareGravities(positionsToRemove); },
                () => { GravityManager.Instance.CheckSquareGravity(position); },
                () =>
                {
                    BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");
                    selectedPlaneTargets.Remove(targetPosition);
                    // The target square is read only after the plane lands, so this check sees the
                    // board as it is at that moment.
                    SquareModel target = BoardManager.Instance.GetSquare(targetPosition);
                    CarpetManager.Instance.TryCreateCarpet(position, targetPosition);
                    // The target is triggered as a power-up only when it holds a drop and no
                    // obstacle. The firework below goes off either way.
                    if (!target.HasObstacle() && target.HasDrop())
                    {
                        PowerUpManager.Instance.TriggerByPowerUp(targetPosition, "ConsumePlaneFireworkTargetDrop");
                    }

                    // The firework is consumed at the landing square, so its line starts from
                    // wherever the plane came down.
                    PowerUpManager.Instance.fireworkConsumer.ConsumeFireworkPowerUp(targetPosition, fireworkType, true);
                });
        }

        /// <summary>
        /// A plane that carries a bomb. It follows the same steps as ConsumePlaneFirework, but on
        /// landing it makes a bomb explode at the target.
        /// </summary>
        public void ConsumePlaneBomb(SquarePosition planePosition, SquarePosition bombPosition,
            SquarePosition comboPosition)
        {
            SquareModel planeSquare = BoardManager.Instance.GetSquare(planePosition);
            SquareModel bombSquare = BoardManager.Instance.GetSquare(bombPosition);

            SquarePosition position = comboPosition;
            List<SquarePosition> positionsToRemove = GetPlaneTriggerPositions(comboPosition);

            BoardManager.Instance.LockSquares(positionsToRemove, position + "ConsumePlaneBombTarget");
            SquarePosition targetPosition = GetTargetForPlane(comboPosition);
            selectedPlaneTargets[targetPosition] = true;
            BoardManager.Instance.LockSquare(targetPosition, position + "ConsumePlaneTarget");

            //If Double Action is active then we'll try another plane round
            if (BoosterManager.Instance.IsDoublePlaneActive())
            {
                SinglePlane(position, new List<SquarePosition>());
            }

            // comboPosition and position hold the same value here, so the flight starts from the
            // combo square.
            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(comboPosition, targetPosition, true, true, false
                , parameters => { PowerUpManager.Instance.ShakeAllAway(position, parameters); },
                () => { BoardManager.Instance.AnimateSquareView(position); },
                () =>
                {
                    BoardManager.Instance.UnlockSquares(positionsToRemove, position + "ConsumePlaneBombTarget");

                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        CarpetManager.Instance.TryCreateCarpet(position, positionToRemove);
                        PowerUpManager.Instance.TriggerByPowerUp(positionToRemove, "ConsumePlaneBomb");
                    }

                    WallManager.Instance.TriggerBaseWallPositions(position);
                    // As in the firework combo, the combo square and its surroundings are
                    // triggered after the neighbour squares.
                    TriggerRouter.Trigger(position, TriggerSource.PowerUp);
                    TriggerRouter.TriggerAround(position, TriggerSource.Neighbor);
                },
                () => { GravityManager.Instance.CheckSquareGravities(positionsToRemove); },
                () => { GravityManager.Instance.CheckSquareGravity(position); },
                () =>
                {
                    BoardManager.Instance.UnlockSquare(targetPosition, position + "ConsumePlaneTarget");
                    selectedPlaneTargets.Remove(targetPosition);
                    SquareModel target = BoardManager.Instance.GetSquare(targetPosition);
                    CarpetManager.Instance.TryCreateCarpet(position, targetPosition);
                    // A plain drop on the target is triggered before the bomb. An obstacle or an
                    // empty square skips that step.
                    if (!target.HasObstacle() && target.HasDrop())
                    {
                        PowerUpManager.Instance.TriggerByPowerUp(targetPosition, "ConsumePlaneBombTargetDrop");
                    }

                    // The bomb is set off centred on the landing square.
                    PowerUpManager.Instance.bombConsumer.ConsumeBomb(targetPosition);
                });
        }

        /// <summary>
        /// Two planes merged. The combo clears the ring of eight squares around comboPosition, then
        /// sends three planes, or five with the booster, to separate targets one after another.
        /// </summary>
        public void ConsumePlanePlane(SquarePosition primaryPosition, SquarePosition secondaryPosition,
            SquarePosition comboPosition)
        {
            // Holds up to eight neighbours, orthogonal and diagonal, and leaves out the combo
            // square itself.
            List<SquarePosition> positionsToRemove = GetPlanePlaneTriggerPositions(comboPosition);

            // The key joins primaryPosition and comboPosition. The explosion callback below
            // unlocks with the same string.
            BoardManager.Instance.LockSquares(positionsToRemove, primaryPosition + " " + comboPosition + "ConsumePlaneTarget");

            // Each target is claimed before the next one is picked, so the three targets differ.
            // When no free square is left, the calls fall back to comboPosition. These targets are
            // claimed but not locked.
            SquarePosition targetPosition1 = GetTargetForPlane(comboPosition);
            selectedPlaneTargets[targetPosition1] = true;
            SquarePosition targetPosition2 = GetTargetForPlane(comboPosition);
            selectedPlaneTargets[targetPosition2] = true;
            SquarePosition targetPosition3 = GetTargetForPlane(comboPosition);
            selectedPlaneTargets[targetPosition3] = true;

            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlanePlane(comboPosition,
                parameters => { PowerUpManager.Instance.ShakeAllAway(comboPosition, parameters); },
                () => { BoardManager.Instance.AnimateSquareView(comboPosition); },
                () =>
                {
                    BoardManager.Instance.UnlockSquares(positionsToRemove, primaryPosition + " " + comboPosition + "ConsumePlaneTarget");

                    foreach (SquarePosition positionToRemove in positionsToRemove)
                    {
                        CarpetManager.Instance.TryCreateCarpet(primaryPosition, positionToRemove);
                        PowerUpManager.Instance.TriggerByPowerUp(positionToRemove, "ConsumePlane");
                    }

                    WallManager.Instance.TriggerBaseWallPositions(comboPosition);
                    WallManager.Instance.TriggerFirstRingWallPositions(comboPosition);
                    TriggerRouter.Trigger(comboPosition, TriggerSource.PowerUp);
                },
                () => { GravityManager.Instance.CheckSquareGravities(positionsToRemove); },
                (normalDelay, boosterDelay) =>
                {
                    // This list is built inside the callback, so the booster targets added below
                    // are chosen at flight time and avoid the three already claimed.
                    List<SquarePosition> targetPositions = new List<SquarePosition>
                    {
                        targetPosition1,
                        targetPosition2,
                        targetPosition3
                    };
                    // normalDelay and boosterDelay both come from the animation helper. The
                    // booster case uses its own spacing because it launches five planes.
                    float delay = normalDelay;
                    //If Double Action is active then we'll try another plane round
                    if (BoosterManager.Instance.IsDoublePlaneActive())
                    {
                        // Two extra targets are picked only when the booster is active, which
                        // makes five flights in total.
                        SquarePosition boosterTargetPosition1 = GetTargetForPlane(comboPosition);
                        selectedPlaneTargets[boosterTargetPosition1] = true;
                        SquarePosition boosterTargetPosition2 = GetTargetForPlane(comboPosition);
                        selectedPlaneTargets[boosterTargetPosition2] = true;
                        targetPositions.Add(boosterTargetPosition1);
                        targetPositions.Add(boosterTargetPosition2);
                        delay = boosterDelay;
                    }

                    // Plane i starts after delay × i. With a delay of 0.1 the starts are 0, 0.1,
                    // 0.2, and so on, so the first plane leaves at once.
                    int index = 0;
                    foreach (SquarePosition target in targetPositions)
                    {
                        DOTween.Sequence().AppendInterval(delay * index).OnComplete(() =>
                        {
                            // Each flight passes no-op callbacks for every stage except landing.
                            // The trailing true flag sets this call apart from the lone-plane
                            // animation.
                            PowerUpManager.Instance.powerUpAnimationHelper.AnimatePlane(comboPosition, target, false,
                                false, false,
                                p => { }, () => { }, () => { }, () => { }, () => { },
                                () =>
                                {
                                    PowerUpManager.Instance.powerUpAnimationHelper
                                        .AnimatePlaneTargetDestroy(target);
                                    // Removing the claim on landing frees the square for later
                                    // planes, as in SinglePlane.
                                    selectedPlaneTargets.Remove(target);
                                    // The carpet for these flights starts from primaryPosition,
                                    // not from the combo square.
                                    CarpetManager.Instance.TryCreateCarpet(primaryPosition, target);
                                    PowerUpManager.Instance.TriggerByPowerUp(target, "ConsumePlaneTargetDestroy", true);
                                }, true);
                        });
                        index++;
                    }
                },
                () =>
                {
                    // The last callback runs gravity for the combo square itself, which the
                    // eight-square gravity check above does not cover.
                    GravityManager.Instance.CheckSquareGravity(comboPosition);
                });
        }

        /// <summary>
        /// Returns self and its four orthogonal neighbours, dropping any that are off the board or
        /// Void. A plane in a board corner, for example, keeps only three squares.
        /// </summary>
        private List<SquarePosition> GetPlaneTriggerPositions(SquarePosition self)
        {
            List<SquarePosition> positionsToTrigger = new List<SquarePosition>();
            positionsToTrigger.Add(self);

            positionsToTrigger.Add(self + SquarePosition.Up);
            positionsToTrigger.Add(self + SquarePosition.Down);
            positionsToTrigger.Add(self + SquarePosition.Left);
            positionsToTrigger.Add(self + SquarePosition.Right);

            // A position is checked for being on the board before GetSquare is called on it.
            List<SquarePosition> existing = new List<SquarePosition>();
            foreach (SquarePosition position in positionsToTrigger)
            {
                if (BoardManager.Instance.ValidatePosition(position) &&
                    BoardManager.Instance.GetSquare(position).type != SquareType.Void)
                {
                    existing.Add(position);
                }
            }

            return existing;
        }

        /// <summary>
        /// Like GetPlaneTriggerPositions, but with the four diagonals added and the centre left
        /// out, so at most eight squares come back.
        /// </summary>
        private List<SquarePosition> GetPlanePlaneTriggerPositions(SquarePosition self)
        {
            List<SquarePosition> positionsToTrigger = new List<SquarePosition>();

            //can't trigger self, it's a powerup
            positionsToTrigger.Add(self + SquarePosition.Up);
            positionsToTrigger.Add(self + SquarePosition.Down);
            positionsToTrigger.Add(self + SquarePosition.Left);
            positionsToTrigger.Add(self + SquarePosition.Right);
            positionsToTrigger.Add(self + SquarePosition.TopLeft);
            positionsToTrigger.Add(self + SquarePosition.TopRight);
            positionsToTrigger.Add(self + SquarePosition.BottomLeft);
            positionsToTrigger.Add(self + SquarePosition.BottomRight);

            List<SquarePosition> existing = new List<SquarePosition>();
            foreach (SquarePosition position in positionsToTrigger)
            {
                if (BoardManager.Instance.ValidatePosition(position) &&
                    BoardManager.Instance.GetSquare(position).type != SquareType.Void)
                {
                    existing.Add(position);
                }
            }

            return existing;
        }

        /// <summary>
        /// Scores every square that is not Void, not locked, not self and not already claimed, then
        /// returns one of the top scorers at random. It does not claim the square; each caller adds
        /// it to selectedPlaneTargets.
        /// </summary>
        public SquarePosition GetTargetForPlane(SquarePosition self)
        {
            Dictionary<SquarePosition, int> candidates = new Dictionary<SquarePosition, int>();

            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.type != SquareType.Void && !BoardManager.Instance.IsLocked(square.pos)
                                                   && square.pos.Equals(self) == false
                                                   && !selectedPlaneTargets.ContainsKey(square.pos))
                {
                    candidates.Add(square.pos, GetTargetScoreForSquare(square));
                }
            }

            if (candidates.Count > 0)
            {
                // Scores are never negative, so starting at 0 means that when every candidate
                // scores 0 they all tie and any of them can be picked.
                int maxValue = 0;
                List<SquarePosition> maxValueSquares = new List<SquarePosition>();
                foreach (SquarePosition candidate in candidates.Keys)
                {
                    // Example: scores A = 10, B = 114, C = 114. A sets the max to 10, B raises it
                    // to 114 and resets the list, and C ties. The list ends as {B, C}.
                    if (candidates[candidate] > maxValue)
                    {
                        maxValueSquares.Clear();
                        maxValueSquares.Add(candidate);
                        maxValue = candidates[candidate];
                    }
                    else if (candidates[candidate] == maxValue)
                    {
                        maxValueSquares.Add(candidate);
                    }
                }

                // The int overload of Random.Range excludes its upper bound, so the index always
                // lands within the list.
                return maxValueSquares[UnityEngine.Random.Range(0, maxValueSquares.Count)];
            }

            // No free square is left, so the plane comes down on its own square.
            return self;
        }

        /// <summary>
        /// Adds up the parts of a square's value: obstacles, a plain drop, a cookie that could fall
        /// here, a gnome's ice and a goal block. Any part that counts toward a remaining goal is
        /// multiplied by targetMultiplier.
        /// </summary>
        public int GetTargetScoreForSquare(SquareModel square)
        {
            int score = 0;

            if (square.HasObstacle())
            {
                // Every obstacle on the square adds its own score, so stacked obstacles add up.
                foreach (ObstacleModel obstacle in square.container.obstacles)
                {
                    int scoreToAdd = GetPlaneTargetScore(obstacle.type);
                    //multiply if it is a target
                    if (ObstacleManager.Instance.IsTarget(obstacle.type))
                    {
                        scoreToAdd *= targetMultiplier;
                    }

                    score += scoreToAdd;
                }
            }

            // Power-up drops add nothing here.
            if (square.HasDrop() && !PowerUpManager.Instance.IsPowerUp(square.container.drop))
            {
                if (!DropManager.Instance.IsCookie(square.container.drop.type))
                {
                    // Example: a Color1 drop scores 10, or 1000 when that colour is still a goal
                    // that CanAddWithCommits allows.
                    int scoreToAdd = GetPlaneTargetScore(square.container.drop.type);
                    if (TargetManager.Instance.IsTarget(square.container.drop.type) &&
                        TargetManager.Instance.CanAddWithCommits((TargetType)square.container.drop.type))
                    {
                        scoreToAdd *= targetMultiplier;
                    }

                    score += scoreToAdd;
                }
                else if (square.HasObstacle())
                {
                    // A cookie under an obstacle scores as 10000 × 100 = 1,000,000, so freeing it
                    // tops almost any other square.
                    score += GetPlaneTargetScore(DropType.CookieAnimal1) * targetMultiplier;
                }
            }

            //check for a cookie drop above this square
            if ((square.HasDrop() && !DropManager.Instance.IsCookie(square.container.drop.type)
                                  || square.HasObstacle())
                && (TargetManager.Instance.IsTarget(DropType.CookieAnimal1) &&
                    TargetManager.Instance.CanAddWithCommits(TargetType.CookieAnimal1)
                    || TargetManager.Instance.IsTarget(DropType.CookieAnimal2) &&
                    TargetManager.Instance.CanAddWithCommits(TargetType.CookieAnimal2)
                    || TargetManager.Instance.IsTarget(DropType.CookieAnimal3) &&
                    TargetManager.Instance.CanAddWithCommits(TargetType.CookieAnimal3)))
            {
                // A cookie found above, in a line that could fall onto this square, adds 7000 ×
                // 100 = 700,000.
                if (SearchCookie(square.pos))
                {
                    score += 7000 * targetMultiplier;
                }
            }

            // Ice is looked up through GnomeManager, separately from the obstacles the square
            // itself holds.
            if (GnomeManager.Instance.GetIceObstacle(square.pos) != null)
            {
                ObstacleModel obstacle = GnomeManager.Instance.GetIceObstacle(square.pos);

                int scoreToAdd = 0;
                scoreToAdd += GetPlaneTargetScore(obstacle.type);

                //halving scoring for power-ups
                if (square.HasDrop() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                {
                    // Integer division is used, so IceCube1 gives 301 / 2 = 150 when the square
                    // holds a power-up. The halving comes before the goal multiplier.
                    scoreToAdd = scoreToAdd / 2;
                }

                if (ObstacleManager.Instance.IsTarget(obstacle.type))
                {
                    scoreToAdd *= targetMultiplier;
                }

                if (GnomeManager.Instance.ContainsGnome(square.pos))
                {
                    // A gnome inside the ice adds 4000 × 100 = 400,000 on top.
                    scoreToAdd += 4000 * targetMultiplier;
                }

                score += scoreToAdd;
            }

            BlockModel block = BlockManager.Instance.GetBlock(square.pos);
            if (block != null)
            {
                TargetType targetType = BlockManager.Instance.GetTargetTypeForBlock(block.type);
                if (TargetManager.Instance.IsTarget(targetType) &&
                    TargetManager.Instance.CanAddWithCommits(targetType))
                {
                    // A block whose goal type is still needed adds 8000 × 100 = 800,000.
                    score += 8000 * targetMultiplier;
                }
            }

            return score;
        }

        /// <summary>
        /// Walks upward from position, jumping through portals, and reports whether a cookie lies
        /// in that line. The start square is checked too.
        /// </summary>
        private bool SearchCookie(SquarePosition position)
        {
            bool wasFound = false;
            bool walkEnded = false;

            SquarePosition nextPosition = position;

            // The walk stops on a cookie, a Void square, a spawn point or a position off the
            // board.
            while (!walkEnded && !wasFound)
            {
                if (BoardManager.Instance.ValidatePosition(nextPosition))
                {
                    SquareModel square = BoardManager.Instance.GetSquare(nextPosition);
                    if (square.type != SquareType.Void)
                    {
                        if (square.HasDrop() && DropManager.Instance.IsCookie(square.container.drop.type))
                        {
                            wasFound = true;
                            walkEnded = true;
                        }
                    }
                    else
                    {
                        walkEnded = true;
                    }

                    // The spawn-point test comes after the drop test, so a cookie sitting on a
                    // spawn square is still found before the walk ends.
                    if (square.isSpawnPoint)
                    {
                        walkEnded = true;
                    }
                    else if (SpawnManager.Instance.IsPortalOutPoint(nextPosition))
                    {
                        // At a portal exit the walk jumps to the matching entry instead of
                        // stepping up.
                        nextPosition = SpawnManager.Instance.GetPortalInPointOf(nextPosition);
                    }
                    else
                    {
                        nextPosition += SquarePosition.Up;
                    }
                }
                else
                {
                    walkEnded = true;
                }
            }

            return wasFound;
        }

        /// <summary>
        /// Base score of an obstacle type. Within one family, each lower-numbered variant scores
        /// one more than the next, so Box1 (114) beats Box5 (110). Barrels and any unlisted type
        /// score 0.
        /// </summary>
        public int GetPlaneTargetScore(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Box1:
                    return 114;
                case ObstacleType.Box2:
                    return 113;
                case ObstacleType.Box3:
                    return 112;
                case ObstacleType.Box4:
                    return 111;
                case ObstacleType.Box5:
                    return 110;
                case ObstacleType.Biscuit1:
                    return 31;
                case ObstacleType.Biscuit2:
                    return 30;
                case ObstacleType.Biscuit3:
                    return 29;
                case ObstacleType.Chain1:
                    return 401;
                case ObstacleType.Chain2:
                    return 400;
                case ObstacleType.Barrel1:
                    return 0;
                case ObstacleType.Barrel2:
                    return 0;
                case ObstacleType.Barrel3:
                    return 0;
                case ObstacleType.Stone1:
                    return 6002;
                case ObstacleType.Stone2:
                    return 6001;
                case ObstacleType.Stone3:
                    return 6000;
                case ObstacleType.Candle1:
                    return 501;
                case ObstacleType.Candle2:
                    return 500;
                case ObstacleType.Coconut1:
                    return 202;
                case ObstacleType.Coconut2:
                    return 201;
                case ObstacleType.Coconut3:
                    return 200;
                case ObstacleType.IceCube1:
                    return 301;
                case ObstacleType.IceCube2:
                    return 300;
                case ObstacleType.BreadsterDouble1:
                    return 3000;
                case ObstacleType.BreadsterDouble2:
                    return 3000;
                case ObstacleType.BreadsterSingle:
                    return 3000;
                case ObstacleType.Honey1:
                    return 105;
                case ObstacleType.Honey2:
                    return 104;
                case ObstacleType.Honey3:
                    return 103;
                case ObstacleType.Honey4:
                    return 102;
                case ObstacleType.Honey5:
                    return 101;
                case ObstacleType.Honey6:
                    return 100;
                case ObstacleType.IceCream1:
                    return 2000;
                case ObstacleType.Jam1:
                    return 1000;
            }

            return 0;
        }

        /// <summary>
        /// Base score of a drop type: colours 10, power-ups 18, cookies 10000, almond 5000, and
        /// anything else 0.
        /// </summary>
        public int GetPlaneTargetScore(DropType dropType)
        {
            switch (dropType)
            {
                case DropType.Color1:
                case DropType.Color2:
                case DropType.Color3:
                case DropType.Color4:
                case DropType.Color5:
                case DropType.Color6:
                    return 10;
                case DropType.Bomb:
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                case DropType.Rainbow:
                case DropType.Plane:
                    return 18;
                case DropType.CookieAnimal1:
                case DropType.CookieAnimal2:
                case DropType.CookieAnimal3:
                    return 10000;
                case DropType.Almond:
                    return 5000;
            }

            return 0;
        }

        /// <summary>
        /// Drops every claim. A plane still in flight later calls Remove on a key that is already
        /// gone, which Dictionary simply ignores.
        /// </summary>
        public void Clear()
        {
            selectedPlaneTargets.Clear();
        }
    }
}
