/*
 * Finds and displays a move hint once the board has been idle, or shuffles the board when no move
 * exists. Reset restarts a coroutine that waits until AnimationTracker reports no running
 * animations, checks AnyMovesLeft and, after a further delay, calls ShowHint. ShowHint tries, in
 * order, a hammer booster hint on the last move, a swap that completes a match template, a swap of
 * two adjacent power-ups and a tap on a single power-up. Template searches first rebuild a
 * per-square validity cache and then fit templates around each cell. Every animated controller and
 * spawned marker is tracked, so Clear can stop the timer and undo all hint visuals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Zenject;

using com.calnero.managers.inventoryManager;

using UnityEngine;

namespace Match3
{
    public class HintManager : MonoBehaviour
    {
        /// <summary>
        /// Two adjacent cells to swap. The priority is the first power-up's priority times 100 plus
        /// the second's, so the first drop dominates the ordering.
        /// </summary>
        public class ComboHint
        {
            public SquarePosition primary;
            public SquarePosition secondary;
            public int priority;
        }

        /// <summary>
        /// Result of a swap search. targetPosition is the cell the template was fitted around,
        /// primaryPosition is the neighbour whose drop would be swapped into it, and
        /// secondaryPositions are the other template cells. Both positions start as Self.
        /// </summary>
        public class HintPositions
        {
            public SquarePosition targetPosition = SquarePosition.Self;
            public SquarePosition primaryPosition = SquarePosition.Self;
            public List<SquarePosition> secondaryPositions = new List<SquarePosition>();
        }

        /// <summary>
        /// A placement found by FitHintTemplate. mainPos is the cell the template was fitted
        /// around, and primaryPos is the orthogonal neighbour whose drop would complete it.
        /// </summary>
        private class FittedHintTemplate : FittedTemplate
        {
            public SquarePosition mainPos;
            public SquarePosition primaryPos;
        }

        /// <summary>
        /// Both injected managers are used only by FindHammerHint, to check that a booster is
        /// unlocked and held.
        /// </summary>
        [Inject]
        private InventoryManager _inventoryManager;
        [Inject]
        private UnlockManager _unlockManager;

        public static HintManager Instance;

        public GameObject squareHintAnimationPrefab;
        /// <summary>
        /// These lists hold everything the current hint animated; Clear resets and empties them.
        /// </summary>
        private List<DropController> animatedDropControllers = new List<DropController>();
        private List<ObstacleController> animatedObstacleControllers = new List<ObstacleController>();
        private List<ContainerController> animatedContainerControllers = new List<ContainerController>();
        private List<GameObject> animatedSquares = new List<GameObject>();

        /// <summary>
        /// Keyed by position hash, it records for each board square whether the square can take
        /// part in a hinted match. CacheHintSquares rebuilds it before each template search, and
        /// FitHintTemplate reads it without checking that the key exists.
        /// </summary>
        private Dictionary<int, bool> squareValidityCache = new Dictionary<int, bool>();

        /// <summary>
        /// While false, Reset clears the current hint but starts no timer.
        /// </summary>
        private bool hintsEnabled = true;


        /// <summary>
        /// Holds the running HintTimer coroutine so Clear can stop it; it is null when no timer
        /// runs.
        /// </summary>
        private Coroutine timer;


        private void Awake()
        {
            Instance = this;
        }

        public void Init()
        {
            Reset();
        }

        /// <summary>
        /// Always clears the current hint first, so calling it again restarts the timer from zero.
        /// No timer starts while a hammer or rainbow hammer booster is selected.
        /// </summary>
        public void Reset()
        {
            Clear();

            if (hintsEnabled)
            {
                if (!BoosterManager.Instance.IsHammerSelected() && !BoosterManager.Instance.IsRainbowHammerSelected())
                {
                    timer = StartCoroutine(HintTimer());
                }
            }
        }

        public void DisableHints()
        {
            hintsEnabled = false;
            Clear();
        }

        public void EnableHints()
        {
            hintsEnabled = true;
            Reset();
        }

        /// <summary>
        /// Waits for an idle board: 0.5 s, then polling every 0.25 s while any animation is
        /// registered with the tracker. On an already idle board the earliest hint appears about
        /// 0.5 + 0.5 + 3 = 4 s after Reset. The coroutine runs once, so a new hint needs another
        /// Reset.
        /// </summary>
        private IEnumerator HintTimer()
        {
            do
            {
                yield return new WaitForSeconds(0.5f);
                while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
                {
                    yield return new WaitForSeconds(0.25f);
                }
            }
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0);

            yield return new WaitForSeconds(0.5f);

            // With a move available, a further 3 s pass before ShowHint runs; if it finds nothing
            // by then, the board is shuffled. With no move, the board is shuffled after another
            // 0.5 s.
            if (AnyMovesLeft())
            {
                yield return new WaitForSeconds(3f);

                if (!ShowHint())
                {
                    ShuffleManager.Instance.Shuffle();
                }
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
                ShuffleManager.Instance.Shuffle();
            }

        }

        /// <summary>
        /// Shows the first hint that applies, in this order: hammer booster, template swap,
        /// power-up combo, single power-up tap. It returns false only when none applies, which
        /// HintTimer turns into a shuffle.
        /// </summary>
        public bool ShowHint()
        {
            if (FindHammerHint())
            {
                return true;
            }

            HintPositions hintResult = FindSwapHint();
            if (hintResult != null)
            {
                // The primary drop is animated toward the target cell it would be swapped into.
                DropController mainDropController = ContainerManager.Instance.GetContainerController(hintResult.primaryPosition).dropController;
                animatedDropControllers.Add(mainDropController);
                mainDropController.AnimateHintPrimary(hintResult.primaryPosition, hintResult.targetPosition);

                AnimateSquareHint(hintResult.targetPosition);

                foreach (SquarePosition position in hintResult.secondaryPositions)
                {
                    SquareModel square = BoardManager.Instance.GetSquare(position);
                    // A secondary cell with an obstacle animates the obstacle returned by
                    // GetPriorObstacle instead of a drop; ice cubes also animate their container.
                    if (square.HasObstacle())
                    {
                        ObstacleModel obstacle = square.container.GetPriorObstacle();

                        ContainerController containerController = ContainerManager.Instance.GetContainerController(position);

                        ObstacleController obstacleController = containerController.obstacleControllers[obstacle];
                        animatedObstacleControllers.Add(obstacleController);
                        obstacleController.AnimateHint();

                        if (obstacle.type == ObstacleType.IceCube1 || obstacle.type == ObstacleType.IceCube2)
                        {
                            animatedContainerControllers.Add(containerController);
                            containerController.AnimateIceCubeHint();
                        }
                    }
                    else
                    {
                        DropController secondaryDropController = ContainerManager.Instance.GetContainerController(position).dropController;
                        animatedDropControllers.Add(secondaryDropController);
                        secondaryDropController.AnimateHintSecondary();
                    }

                    AnimateSquareHint(position);
                }

                return true;
            }
            else
            {
                ComboHint comboHintResult = FindComboHint();
                if (comboHintResult != null)
                {
                    DropController primaryDropController = ContainerManager.Instance.GetContainerController(comboHintResult.primary).dropController;
                    animatedDropControllers.Add(primaryDropController);
                    primaryDropController.AnimateHintPrimary(comboHintResult.primary, comboHintResult.secondary);

                    AnimateSquareHint(comboHintResult.primary);

                    DropController secondaryDropController = ContainerManager.Instance.GetContainerController(comboHintResult.secondary).dropController;
                    animatedDropControllers.Add(secondaryDropController);
                    secondaryDropController.AnimateHintSecondary();

                    AnimateSquareHint(comboHintResult.secondary);

                    return true;
                }
                else
                {
                    // FindPowerUpHint returns (-1, -1) when no power-up exists, and
                    // ValidatePosition rejects that value.
                    SquarePosition position = FindPowerUpHint();
                    if (BoardManager.Instance.ValidatePosition(position))
                    {
                        DropController dropController = ContainerManager.Instance.GetContainerController(position).dropController;
                        animatedDropControllers.Add(dropController);
                        dropController.AnimateHintTap();

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// A lighter test than ShowHint. It tries a power-up, then a combo, then the first
        /// primitive-template swap, and stops at the first success. Hammer hints and complex
        /// templates are not consulted.
        /// </summary>
        private bool AnyMovesLeft()
        {
            SquarePosition powerUpPosition = FindPowerUpHint();
            if (BoardManager.Instance.ValidatePosition(powerUpPosition))
            {
                return true;
            }

            ComboHint comboHintResult = FindComboHint();
            if (comboHintResult != null)
            {
                return true;
            }

            HintPositions hintResult = FindSwapHintLite(MatchManager.Instance.primitiveTemplates);
            if (hintResult != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes a marker from the TrashMan pool at the cell's world position, parents it under the
        /// board's animation root and starts its Tip animation from the first frame; Update(0f)
        /// applies that frame at once.
        /// </summary>
        private void AnimateSquareHint(SquarePosition position)
        {
            GameObject animatedSquare = TrashMan.spawn(squareHintAnimationPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            animatedSquare.transform.localScale = Vector3.one;
            animatedSquare.transform.SetParent(BoardManager.Instance.animationsRoot);

            animatedSquares.Add(animatedSquare);

            animatedSquare.GetComponent<Animator>().Play("Tip", -1, 0);
            animatedSquare.GetComponent<Animator>().Update(0f);
        }

        /// <summary>
        /// Returns the first fit in board enumeration order, without ranking. Only primaryPosition
        /// and secondaryPositions are filled, so targetPosition stays Self; AnyMovesLeft only tests
        /// the result for null.
        /// </summary>
        private HintPositions FindSwapHintLite(List<MatchTemplate> templates)
        {
            HintPositions result = new HintPositions();

            List<FittedHintTemplate> fittedTemplates = new List<FittedHintTemplate>();

            CacheHintSquares();

            foreach (SquareModel square in BoardManager.Instance)
            {
                FittedHintTemplate template = FitHintTemplate(square.pos, templates);
                if (template != null)
                {
                    foreach (SquarePosition position in template.template.positions)
                    {
                        // Maps each template cell onto the board so that the offset cell lands on
                        // mainPos; that cell is the swap slot and records primaryPos instead. For
                        // cells (0,0), (0,1) and (0,2), offset (0,1) and mainPos (4,3), the other
                        // two cells map to (4,2) and (4,4).
                        SquarePosition offseted = template.mainPos + position - template.offsetPosition;
                        if (!offseted.Equals(template.mainPos))
                        {
                            result.secondaryPositions.Add(offseted);
                        }
                        else
                        {
                            result.primaryPosition = template.primaryPos;
                        }
                    }

                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Offers a booster instead of a swap only on the last move, and only when exactly one
        /// target is unfinished. A color target needs an unlocked rainbow hammer with a positive
        /// inventory count. Any other target needs an unlocked hammer, a positive count and exactly
        /// one unit left; for example, goal 20 with current 19 gives 20 - 19 = 1.
        /// </summary>
        public bool FindHammerHint()
        {
            if (LimitManager.Instance.GetRemainingMoves() == 1)
            {
                TargetModel uncompletedTarger = null;
                int uncompleteCount = 0;

                // Counts targets below their goal and keeps the last one; its values are used only
                // when the count is 1.
                foreach (TargetModel model in TargetManager.Instance.currentTargets)
                {
                    if (model.goal > model.current)
                    {
                        ++uncompleteCount;
                        uncompletedTarger = model;
                    }
                }

                if (uncompleteCount == 1)
                {
                    bool colorType = IsColorType(uncompletedTarger.targetType);
                    if (colorType && _unlockManager.IsUnlocked(UnlockType.Booster, (int)BoosterType.RainbowHammer)
                        && _inventoryManager.GetValue(ExchangeType.SpendBooster, (int)BoosterType.RainbowHammer) > 0)
                    {
                        BoosterManager.Instance.ShowRainbowHammerHint();
                        return true;
                    }
                    else if (!colorType && _unlockManager.IsUnlocked(UnlockType.Booster, (int)BoosterType.Hammer)
                        && _inventoryManager.GetValue(ExchangeType.SpendBooster, (int)BoosterType.Hammer) > 0)
                    {
                        int remaining = uncompletedTarger.goal - uncompletedTarger.current;
                        if (remaining == 1)
                        {
                            BoosterManager.Instance.ShowHammerHint();
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects one fit per cell, preferring a complex-template fit over a primitive one at
        /// that cell. A complex fit is only tried where a primitive fit exists.
        /// </summary>
        public HintPositions FindSwapHint()
        {
            HintPositions result = new HintPositions();
            List<FittedHintTemplate> fittedTemplates = new List<FittedHintTemplate>();

            CacheHintSquares();

            foreach (SquareModel square in BoardManager.Instance)
            {
                FittedHintTemplate template = FitHintTemplate(square.pos, MatchManager.Instance.primitiveTemplates);
                if (template != null)
                {
                    FittedHintTemplate complexTemplate = FitHintTemplate(square.pos, MatchManager.Instance.complexTemplates);
                    if (complexTemplate != null)
                    {
                        fittedTemplates.Add(complexTemplate);
                    }
                    else
                    {
                        fittedTemplates.Add(template);
                    }
                }
            }

            if (fittedTemplates.Count > 0)
            {
                // Fits are sorted by descending priority, and one of those sharing the top
                // priority is picked at random, so equal options vary between hints.
                fittedTemplates.Sort((x, y) => y.template.priority.CompareTo(x.template.priority));
                int maxPriority = fittedTemplates[0].template.priority;

                List<FittedHintTemplate> bestTemplates = fittedTemplates.FindAll(x => x.template.priority == maxPriority);
                FittedHintTemplate selectedTemplate = bestTemplates[UnityEngine.Random.Range(0, bestTemplates.Count)];

                foreach (SquarePosition position in selectedTemplate.template.positions)
                {
                    SquarePosition offseted = selectedTemplate.mainPos + position - selectedTemplate.offsetPosition;
                    if (!offseted.Equals(selectedTemplate.mainPos))
                    {
                        result.secondaryPositions.Add(offseted);
                    }
                    else
                    {
                        result.primaryPosition = selectedTemplate.primaryPos;
                    }
                }

                // targetPosition is the fitted cell, where the primary drop would land.
                result.targetPosition = selectedTemplate.mainPos;

                return result;
            }

            return null;
        }

        /// <summary>
        /// Pairs each unobstructed power-up with every orthogonal neighbour on the board that holds
        /// an unobstructed drop. The neighbour must itself be a power-up unless the first drop is
        /// Rainbow, which pairs with any drop. Two power-ups are found from both sides; for
        /// example, priorities 3 and 1 give 301 and 103, and the pair with the higher priority
        /// first wins.
        /// </summary>
        public ComboHint FindComboHint()
        {
            List<ComboHint> result = new List<ComboHint>();
            List<SquarePosition> testDirections = new List<SquarePosition>();
            testDirections.Add(SquarePosition.Right);
            testDirections.Add(SquarePosition.Left);
            testDirections.Add(SquarePosition.Up);
            testDirections.Add(SquarePosition.Down);

            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.HasDrop() && !square.HasObstacle() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                {
                    DropType type = square.container.drop.type;
                    foreach (SquarePosition testDirection in testDirections)
                    {
                        if (BoardManager.Instance.ValidatePosition(square.pos + testDirection))
                        {
                            SquareModel forCombinationTest = BoardManager.Instance.GetSquare(square.pos + testDirection);
                            if (forCombinationTest.HasDrop() && !forCombinationTest.HasObstacle())
                            {
                                if (PowerUpManager.Instance.IsPowerUp(forCombinationTest.container.drop) || type == DropType.Rainbow)
                                {
                                    DropType type2 = forCombinationTest.container.drop.type;
                                    ComboHint combo = new ComboHint();
                                    combo.primary = square.pos;
                                    combo.secondary = square.pos + testDirection;
                                    combo.priority = PowerUpManager.Instance.GetPowerUpPriority(type) * 100 + PowerUpManager.Instance.GetPowerUpPriority(type2);
                                    result.Add(combo);
                                }
                            }
                        }
                    }
                }
            }

            if (result.Count > 0)
            {
                // Among pairs with equal priority, whichever List.Sort leaves first is returned.
                result.Sort((x, y) => y.priority.CompareTo(x.priority));
                return result[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Picks a random unobstructed power-up. The value (-1, -1) marks that none was found, so
        /// callers check the result with ValidatePosition.
        /// </summary>
        public SquarePosition FindPowerUpHint()
        {
            List<SquarePosition> powerUps = new List<SquarePosition>();
            foreach (SquareModel square in BoardManager.Instance)
            {
                if (square.HasDrop() && !square.HasObstacle() && PowerUpManager.Instance.IsPowerUp(square.container.drop))
                {
                    powerUps.Add(square.pos);
                }
            }

            if (powerUps.Count > 0)
            {
                return powerUps[UnityEngine.Random.Range(0, powerUps.Count)];
            }
            else
            {
                return SquarePosition.New(-1, -1);
            }
        }

        /// <summary>
        /// A square is valid when it is unlocked, non-empty, either free of obstacles or topped by
        /// one that allows matches, and holds a matchable drop. Only squares enumerated by
        /// BoardManager get entries.
        /// </summary>
        private void CacheHintSquares()
        {
            squareValidityCache.Clear();

            foreach (SquareModel square in BoardManager.Instance)
            {
                bool result = !BoardManager.Instance.IsLocked(square.pos) &&
                (!square.IsEmpty() && (!square.container.HasObstacle()
                || ObstacleManager.Instance.GetPriorObstacle(square.pos).allowMatch))
                && square.container.HasDrop() && square.container.drop.isMatchable;

                squareValidityCache.Add(square.pos.hash, result);
            }
        }

        /// <summary>
        /// Tests whether swapping a neighbour into this unlocked, swapable cell would complete a
        /// template. Each template is tried with each of its cells as the offset, meaning that cell
        /// is placed on this position. Every other template cell must be on the board, valid in the
        /// cache and hold a drop matching the first one found, which must not be a power-up when
        /// more cells follow. An orthogonal neighbour outside the template with a matching,
        /// swapable drop and no wall between then supplies the move. The first such placement is
        /// returned, otherwise null.
        /// </summary>
        private FittedHintTemplate FitHintTemplate(SquarePosition position, List<MatchTemplate> searchTemplates)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            if (!BoardManager.Instance.IsLocked(position) && square.IsSwapable())
            {
                List<SquarePosition> matchedPositions = new List<SquarePosition>();
                List<SquarePosition> neighbourPositions = new List<SquarePosition>();
                foreach (MatchTemplate template in searchTemplates)
                {
                    foreach (SquarePosition offset in template.positions)
                    {
                        bool fit = false;
                        DropModel controlDrop = null;

                        matchedPositions.Clear();
                        int count = 0;
                        foreach (SquarePosition templateCell in template.positions)
                        {
                            // Places templateCell relative to this position, with the offset cell
                            // on the position itself.
                            SquarePosition cellPosition = position + templateCell - offset;

                            if (BoardManager.Instance.ValidatePosition(cellPosition))
                            {
                                SquareModel cellSquare = BoardManager.Instance.GetSquare(cellPosition);
                                // The cell at the position itself is the slot the swapped drop
                                // fills, so its current drop is not compared; reaching it sets
                                // fit.
                                if (!cellPosition.Equals(position))
                                {
                                    // An invalid cell is skipped without being counted, which
                                    // leaves count short and rejects the placement below.
                                    if (squareValidityCache[cellPosition.hash])
                                    {
                                        matchedPositions.Add(cellPosition);
                                        if (controlDrop == null)
                                        {
                                            controlDrop = cellSquare.container.drop;
                                            ++count;
                                        }
                                        else if (!PowerUpManager.Instance.IsPowerUp(controlDrop) && cellSquare.container.drop.IsMatch(controlDrop))
                                        {
                                            ++count;
                                        }
                                        else
                                        {
                                            fit = false;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    fit = true;
                                }
                            }
                            else
                            {
                                fit = false;
                                break;
                            }
                        }

                        // count covers every template cell except the slot, so a three-cell
                        // template needs count == 2.
                        if (fit && count + 1 == template.positions.Count)
                        {
                            // templateOrigin is where the template's zero cell lands; placements
                            // whose origin falls off the board are skipped.
                            SquarePosition templateOrigin = position - offset;

                            if (BoardManager.Instance.ValidatePosition(templateOrigin))
                            {
                                neighbourPositions.Clear();
                                neighbourPositions.Add(position + SquarePosition.Up);
                                neighbourPositions.Add(position + SquarePosition.Down);
                                neighbourPositions.Add(position + SquarePosition.Left);
                                neighbourPositions.Add(position + SquarePosition.Right);

                                // Neighbours that belong to the template are skipped, so the swap
                                // partner must come from outside it.
                                foreach (SquarePosition pos in neighbourPositions)
                                {
                                    bool inTemplate = false;
                                    foreach (SquarePosition templateCell in template.positions)
                                    {
                                        SquarePosition cellPosition = position + templateCell - offset;
                                        if (cellPosition.Equals(pos))
                                        {
                                            inTemplate = true;
                                        }
                                    }

                                    if (!inTemplate)
                                    {
                                        if (BoardManager.Instance.ValidatePosition(pos))
                                        {
                                            SquareModel neighbour = BoardManager.Instance.GetSquare(pos);
                                            if (neighbour.HasDrop() && neighbour.IsSwapable() && !neighbour.IsEmpty() && (!neighbour.container.HasObstacle()
                                                    || ObstacleManager.Instance.GetPriorObstacle(pos).allowMatch)
                                                && neighbour.container.drop.isMatchable && neighbour.container.drop.IsMatch(controlDrop))
                                            {
                                                // A wall between the neighbour and this cell blocks
                                                // the swap.
                                                if (!WallManager.Instance.IsWallBlockingBetween(pos, position))
                                                {
                                                    return new FittedHintTemplate { template = template, offsetPosition = offset, mainPos = position, primaryPos = pos };
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only the six color targets count; every other type takes the hammer branch in
        /// FindHammerHint.
        /// </summary>
        private bool IsColorType(TargetType targetType)
        {
            switch (targetType)
            {
                case TargetType.Color1:
                case TargetType.Color2:
                case TargetType.Color3:
                case TargetType.Color4:
                case TargetType.Color5:
                case TargetType.Color6:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Stops the timer and undoes every hint visual. The null checks skip controllers whose
        /// objects were destroyed in the meantime. Markers are rewound to the start of Tip before
        /// they return to the pool, and both hammer hints are hidden as well.
        /// </summary>
        public void Clear()
        {
            if (timer != null)
            {
                StopCoroutine(timer);
                timer = null;
            }

            foreach (DropController controller in animatedDropControllers)
            {
                if (controller != null)
                {
                    controller.ResetAnimation();
                }
            }
            animatedDropControllers.Clear();

            foreach (ObstacleController controller in animatedObstacleControllers)
            {
                if (controller != null)
                {
                    controller.ResetAnimation();
                }
            }
            animatedObstacleControllers.Clear();

            foreach (ContainerController controller in animatedContainerControllers)
            {
                if (controller != null)
                {
                    controller.ResetAnimation();
                }
            }
            animatedContainerControllers.Clear();

            foreach (GameObject square in animatedSquares)
            {
                square.GetComponent<Animator>().Play("Tip", -1, 0);
                square.GetComponent<Animator>().Update(0f);
                TrashMan.despawn(square);
            }
            animatedSquares.Clear();

            BoosterManager.Instance.HideHammerHint();
            BoosterManager.Instance.HideRainbowHammerHint();
        }
    }
}
