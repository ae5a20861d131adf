/*
 * Turns board taps into moves. A first tap on a swappable square selects it and shows an animated
 * indicator that hides itself after a timeout, and a second tap on an orthogonal neighbour passes
 * the pair to OnSwap. OnSwap and OnDoubleClick check a shared set of guards: debug action mode
 * (OnSwap only), the user-action lock, the move limit, completed targets, hammer booster selection
 * and tutorial permission. They then fire power-ups, resolve matches once the swap animation ends,
 * or undo a swap that produced nothing. When a swap fires a rainbow and also forms a match, the
 * match's square and template are stored so OnRainbowAnimationEnd can later build that template's
 * power-up there.
 */
using ActionMode = Match3.DebugActionMode;
using UnityEngine;
using System.Collections;

namespace Match3 {
    public class PlayerControlManager : MonoBehaviour {

        /// <summary>
        /// Assigned in Awake so other code can reach this component without a scene lookup.
        /// </summary>
        public static PlayerControlManager Instance;

        public Animator selectionIndicator;

        /// <summary>
        /// True only between ShowIndicator and HideIndicator. OnClick treats a tap as the second
        /// half of a swap only while this is set.
        /// </summary>
        private bool isSelected = false;
        /// <summary>
        /// Not reset when the indicator hides, so it is meaningful only while isSelected is true.
        /// </summary>
        private SquarePosition selectedPosition;

        /// <summary>
        /// Handle to the running SelectionTimeout, kept so that a new selection or a hide can stop
        /// the old timer before it fires.
        /// </summary>
        private Coroutine selectionTimeoutCoroutine;
        
        /// <summary>
        /// Set only when a swap fires a rainbow and a match was also found. OnRainbowAnimationEnd
        /// reads the pair and then clears the template.
        /// </summary>
        private SquarePosition rainbowCasePosition;
        private FittedTemplate rainbowCaseTemplate;

        /// <summary>
        /// Seconds a selection stays visible before SelectionTimeout clears it.
        /// </summary>
        private float timeout = 4f;

        /// <summary>
        /// Hides the indicator at start so the scene never opens with a selection showing.
        /// </summary>
        void Awake() {
            Instance = this;
            HideIndicator();
        }

        public void Init() {
            HideIndicator();
        }

        public void OnClick(SquarePosition pos) {
            // Taps are ignored in every non-normal debug mode, while actions are locked, when no
            // moves remain, when targets are complete, and while either hammer booster is picked.
            if(DebugManager.Instance.actionMode != ActionMode.Normal || StateManager.Instance.IsUserActionsLocked()
                || !LimitManager.Instance.CanMove()
                || TargetManager.Instance.AreTargetsCompleteWithCommits()
                || BoosterManager.Instance.IsHammerSelected() || BoosterManager.Instance.IsRainbowHammerSelected()) {
                return;
            }

            if(BoardManager.Instance.ValidatePosition(pos)) {
                // Only a second tap can swap; a first tap falls through to the selection code
                // below.
                if(isSelected) {
                    // Offset from the selected square to the tapped one; swapping happens only
                    // when its Manhattan length is 1. For example, selected (3,4) and tapped (3,5)
                    // gives (0,1), distance 1, while a diagonal (4,5) gives 2 and just moves the
                    // selection.
                    SquarePosition direction = SquarePosition.New(pos.col - selectedPosition.col, pos.row - selectedPosition.row);
                    int distance = Mathf.Abs(direction.col) + Mathf.Abs(direction.row);

                    // An adjacent tap swaps and returns here. Any other tap falls through and may
                    // move the selection to the tapped square.
                    if(distance == 1) {
                        HideIndicator();
                        OnSwap(selectedPosition, direction);
                        return;
                    }
                }

                // A tap on a non-swappable square neither selects it nor clears the current
                // selection, so the old indicator and its timer keep running.
                if(BoardManager.Instance.GetSquare(pos).IsSwapable()) {
                    ShowIndicator();
                    // Stops the previous timer first, so an older selection's timeout cannot hide
                    // this new selection early.
                    CancelSelectionTimeoutCoroutine();
                    
                    selectionTimeoutCoroutine = StartCoroutine(SelectionTimeout());

                    // The indicator is placed in world space, converted from the board position.
                    selectionIndicator.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(pos);
                    selectedPosition = pos;
                }
            }
        }

        public void CancelSelection() {
            HideIndicator();
        }

        /// <summary>
        /// Waits `timeout` seconds and then clears the selection through HideIndicator.
        /// </summary>
        IEnumerator SelectionTimeout() {
            yield return new WaitForSeconds(timeout);
            HideIndicator();
        }

        /// <summary>
        /// Stops the pending timeout if one was ever started. The handle is kept, not nulled.
        /// </summary>
        void CancelSelectionTimeoutCoroutine() {
            if(selectionTimeoutCoroutine != null) {
                StopCoroutine(selectionTimeoutCoroutine);
            }
        }

        void ShowIndicator() {
            selectionIndicator.gameObject.SetActive(true);
            // Restarts the Show state from its beginning and evaluates it at once. Re-selecting
            // therefore replays the animation, and the first rendered frame already has its pose.
            selectionIndicator.Play("Show", -1, 0);
            selectionIndicator.Update(0);
            isSelected = true;
        }

        /// <summary>
        /// The only place that clears isSelected and stops the timer, so every way out of a
        /// selection goes through here.
        /// </summary>
        void HideIndicator() {
            selectionIndicator.gameObject.SetActive(false);
            isSelected = false;

            CancelSelectionTimeoutCoroutine();
        }

        /// <summary>
        /// Fires a power-up in place. Unlike OnClick and OnSwap, this does not check the debug
        /// action mode.
        /// </summary>
        public void OnDoubleClick(SquarePosition pos) {
            if(StateManager.Instance.IsUserActionsLocked()
               || !BoardManager.Instance.ValidatePosition(pos)
               || !LimitManager.Instance.CanMove()
               || TargetManager.Instance.AreTargetsCompleteWithCommits()
               || BoosterManager.Instance.IsHammerSelected() || BoosterManager.Instance.IsRainbowHammerSelected()) {
                return;
            }

            // The tutorial can restrict which squares accept a double tap.
            if(!Match3TutorialManager.Instance.IsDoubleClickActionAllowed(pos)) {
                return;
            }

            // A power-up under an obstacle is not fired, and a double tap on anything else does
            // nothing.
            if(PowerUpManager.Instance.IsPowerUp(pos) && !BoardManager.Instance.GetSquare(pos).HasObstacle()) {
                HideIndicator();
                PowerUpManager.Instance.UsePowerUp(pos);
                LimitManager.Instance.TriggerMove();

                HintManager.Instance.Reset();

                Match3TutorialManager.Instance.SendBoardDoubleClickAction();
            }
        }

        /// <summary>
        /// Target square is basePos + directionPos. Repeats OnClick's guards so they also hold when
        /// this is called directly.
        /// </summary>
        public void OnSwap(SquarePosition basePos, SquarePosition directionPos) {
            if(DebugManager.Instance.actionMode != ActionMode.Normal || StateManager.Instance.IsUserActionsLocked()
                || !LimitManager.Instance.CanMove()
                || TargetManager.Instance.AreTargetsCompleteWithCommits()
                || BoosterManager.Instance.IsHammerSelected() || BoosterManager.Instance.IsRainbowHammerSelected()) {
                return;
            }

            SquarePosition currentPos = basePos;
            SquarePosition swapPos = currentPos + directionPos;

            if(!Match3TutorialManager.Instance.IsSwapActionAllowed(currentPos, swapPos)) {
                return;
            }

            // if wall is blocking between touch points, play error animation and return
            if(WallManager.Instance.IsWallBlockingBetween(currentPos, swapPos)) {
                // Plays only the rejection animation; its callback is empty, so no state changes.
                ContainerManager.Instance.SwapUnavailable(currentPos, swapPos, () => { });
                return;
            }

            SquareModel currentSquareModel = BoardManager.Instance.GetSquare(currentPos);
            SquareModel swapSquareModel = BoardManager.Instance.GetSquare(swapPos);

            // When the target is swappable, the top square gravity finds from it must be one of
            // the two squares. Otherwise the call ends silently, before HideIndicator, so the
            // selection stays.
            if(swapSquareModel.IsSwapable()) {
                SquarePosition topPos = GravityManager.Instance.SearchTopSquare(swapPos);
                if(!topPos.Equals(swapPos) && !topPos.Equals(currentPos)) {
                    return;
                }
            }

            // From here on the selection is cleared, even if a later check rejects the swap.
            HideIndicator();

            if(currentSquareModel.IsSwapable() && swapSquareModel.IsSwapable()) {
                if(BoardManager.Instance.ValidatePosition(currentPos) && BoardManager.Instance.ValidatePosition(swapPos)) {
                    // Both squares must be unlocked and stable, the target must not be Empty, and
                    // the source must hold a container. If any check fails, the call ends with no
                    // feedback.
                    if(!BoardManager.Instance.IsLocked(currentPos) && !BoardManager.Instance.IsLocked(swapPos)
                                                                && GravityManager.Instance.IsStable(currentPos) && GravityManager.Instance.IsStable(swapPos)
                       && swapSquareModel.type != SquareType.Empty && ContainerManager.Instance.HasContainerAt(currentPos)) {
                        
                        // Locked for the swap animation. Each branch below unlocks, either at once
                        // (rainbow with rainbow) or inside the animation callback.
                        StateManager.Instance.LockUserActions();

                        // Types are read before the swap. The callbacks read them afterwards, when
                        // the drops have traded squares.
                        DropType currentType = currentSquareModel.HasDrop() ? currentSquareModel.container.drop.type : DropType.None;
                        DropType swapType = swapSquareModel.HasDrop() ? swapSquareModel.container.drop.type : DropType.None;
                        
                        bool isCurrentPowerUp = PowerUpManager.Instance.IsPowerUp(currentPos);
                        bool isSwapPowerUp = PowerUpManager.Instance.IsPowerUp(swapPos);

                        // A power-up leaving a carpeted square spreads the carpet to its
                        // destination.
                        if(isCurrentPowerUp && CarpetManager.Instance.HasCarpet(currentPos)) {
                            CarpetManager.Instance.CreateCarpetAt(swapPos);
                        }

                        if(isCurrentPowerUp && isSwapPowerUp) {
                            // a rainbow-rainbow combo is used without a swap animation
                            if(currentType == DropType.Rainbow && swapType == DropType.Rainbow) {
                                HintManager.Instance.Reset();
                                // Actions are unlocked before the combo runs, in the same order as
                                // the animated branch below.
                                StateManager.Instance.UnlockUserActions();

                                PowerUpManager.Instance.UseCombo(currentPos, swapPos);

                                LimitManager.Instance.TriggerMove();

                                Match3TutorialManager.Instance.SendBoardSwapAction();
                            }
                            else {
                                // Other combo pairs animate first, then run the same steps in the
                                // callback.
                                ContainerManager.Instance.SwapCombo(currentPos, swapPos, () => {
                                    HintManager.Instance.Reset();
                                    StateManager.Instance.UnlockUserActions();

                                    PowerUpManager.Instance.UseCombo(currentPos, swapPos);

                                    LimitManager.Instance.TriggerMove();

                                    Match3TutorialManager.Instance.SendBoardSwapAction();
                                });
                            }
                        }
                        else {
                            // Plain swap. Matches are evaluated in the callback, after the drops
                            // have traded squares.
                            ContainerManager.Instance.Swap(currentPos, swapPos, () => {
                                {
                                    HintManager.Instance.Reset();
                                    // Must come before the UsePowerUp calls below, because
                                    // UsePowerUp fires a rainbow only when actions are unlocked or
                                    // the board is complete.
                                    StateManager.Instance.UnlockUserActions();

                                    // Re-read after the swap, so these now describe the drops at
                                    // their new squares. Example: a bomb swapped from currentPos
                                    // leaves isSwapPowerUp true.
                                    isCurrentPowerUp = PowerUpManager.Instance.IsPowerUp(currentPos);
                                    isSwapPowerUp = PowerUpManager.Instance.IsPowerUp(swapPos);

                                    // currentRainboww means the drop now at currentPos, which came
                                    // from swapPos, is a rainbow. newRainbow means the drop now at
                                    // swapPos is a rainbow.
                                    bool currentRainboww = swapType == DropType.Rainbow;
                                    bool newRainbow = currentType == DropType.Rainbow;

                                    // True unless the rainbow came from swapPos and
                                    // swapSquareModel's prior obstacle or its drop disallows
                                    // rainbow selection. A non-rainbow type is always valid.
                                    bool isCurrentRainbowValid = swapType != DropType.Rainbow ||
                                                                 ((!swapSquareModel.HasObstacle() ||
                                                                   ObstacleManager.Instance.GetPriorObstacle(
                                                                       swapSquareModel.pos).allowRainbowSelection) &&
                                                                  (!swapSquareModel.HasDrop() ||
                                                                   swapSquareModel.container.drop
                                                                       .allowRainbowSelection));

                                    bool isNewRainbowValid = currentType != DropType.Rainbow ||
                                                             ((!currentSquareModel.HasObstacle() ||
                                                               ObstacleManager.Instance.GetPriorObstacle(
                                                                   currentSquareModel.pos).allowRainbowSelection) &&
                                                              (!currentSquareModel.HasDrop() ||
                                                               currentSquareModel.container.drop
                                                                   .allowRainbowSelection));

                                    // Templates are searched only at squares that do not now hold
                                    // a power-up, so a power-up square never matches.
                                    FittedTemplate fittedTemplateCurrent = null;
                                    FittedTemplate fittedTemplateSwapped = null;

                                    if(!isCurrentPowerUp) {
                                        fittedTemplateCurrent = MatchManager.Instance.FindFittedTemplate(currentPos);
                                    }

                                    if(!isSwapPowerUp) {
                                        fittedTemplateSwapped = MatchManager.Instance.FindFittedTemplate(swapPos);
                                    }

                                    bool isMatchFound = fittedTemplateCurrent != null || fittedTemplateSwapped != null;

                                    // A rainbow swapped into a match fires using the partner's
                                    // colour (currentType), and the match is not applied. It is
                                    // stored so that the template's power-up is created after the
                                    // rainbow animation.
                                    if(currentRainboww && !isSwapPowerUp && isCurrentRainbowValid && fittedTemplateSwapped != null) {
                                        PowerUpManager.Instance.UsePowerUp(currentPos, currentType);

                                        rainbowCasePosition = swapPos;
                                        rainbowCaseTemplate = fittedTemplateSwapped;
                                    }
                                    else if(newRainbow && !isCurrentPowerUp && isNewRainbowValid && fittedTemplateCurrent != null) {
                                        PowerUpManager.Instance.UsePowerUp(swapPos, swapType);

                                        rainbowCasePosition = currentPos;
                                        rainbowCaseTemplate = fittedTemplateCurrent;
                                    }
                                    else {
                                        if(fittedTemplateCurrent != null) {
                                            MatchManager.Instance.ApplyMatch(currentPos, fittedTemplateCurrent);
                                        }

                                        if(fittedTemplateSwapped != null) {
                                            MatchManager.Instance.ApplyMatch(swapPos, fittedTemplateSwapped);
                                        }

                                        // A power-up swapped with a normal drop fires where it now
                                        // sits. The other square is then checked for gravity.
                                        if(isCurrentPowerUp && isCurrentRainbowValid) {
                                            PowerUpManager.Instance.UsePowerUp(currentPos, currentType);

                                            GravityManager.Instance.CheckSquareGravity(swapPos);
                                        }
                                        else if(isSwapPowerUp && isNewRainbowValid) {
                                            PowerUpManager.Instance.UsePowerUp(swapPos, swapType);

                                            GravityManager.Instance.CheckSquareGravity(currentPos);
                                        }
                                        else if(!isMatchFound) {
                                            ContainerManager.Instance.UndoSwap(swapPos, currentPos, () => {
                                                GravityManager.Instance.CheckSquareGravity(swapPos);
                                                GravityManager.Instance.CheckSquareGravity(currentPos);
                                            });
                                        }
                                    }

                                    // A move is counted only when something happened. The two
                                    // rainbow branches above always have a template, so they count
                                    // here too.
                                    if(isMatchFound || isCurrentPowerUp && isCurrentRainbowValid || isSwapPowerUp && isNewRainbowValid) {
                                        GravityManager.Instance.CheckExitPoint(currentPos);
                                        GravityManager.Instance.CheckExitPoint(swapPos);

                                        if(fittedTemplateCurrent != null && !isCurrentPowerUp) {
                                            GravityManager.Instance.CheckSquareGravity(currentPos);
                                        }

                                        if(fittedTemplateSwapped != null && !isSwapPowerUp) {
                                            GravityManager.Instance.CheckSquareGravity(swapPos);
                                        }

                                        LimitManager.Instance.TriggerMove();

                                        Match3TutorialManager.Instance.SendBoardSwapAction();
                                    }
                                }
                            });
                        }
                    }
                }
            }
            else if(currentSquareModel.IsSwapable() && !swapSquareModel.IsSwapable() && !BoardManager.Instance.IsLocked(currentPos)) {
                ContainerManager.Instance.SwapUnavailable(currentPos, swapPos, () => { });
            }
        }

        /// <summary>
        /// Clears the stored template on every call, so a repeated call creates nothing.
        /// rainbowCasePosition is left as it is.
        /// </summary>
        public void OnRainbowAnimationEnd() {
            if(rainbowCaseTemplate != null && rainbowCaseTemplate.template.powerUp != DropType.None) {
                StartCoroutine(WaitAndCreatePowerup(rainbowCasePosition, rainbowCaseTemplate));
            }

            rainbowCaseTemplate = null;
        }
        
        /// <summary>
        /// Holds the square locked for 0.275 s and then creates the power-up. Each template square
        /// is animated, mapped to the board as position + local − offset. Example: position (5,5),
        /// offset (1,0) and local (2,0) give (6,5).
        /// </summary>
        IEnumerator WaitAndCreatePowerup(SquarePosition position, FittedTemplate fittedTemplate) {
            BoardManager.Instance.LockSquare(position, "RainbowCaseSwapCreate");
            
            yield return new WaitForSeconds(0.275f);
            
            BoardManager.Instance.UnlockSquare(position, "RainbowCaseSwapCreate");
            
            DropManager.Instance.CreatePowerUp(position, fittedTemplate.template.powerUp, true, () => {
                GravityManager.Instance.CheckSquareGravity(position);
            }, () => { });

            foreach(SquarePosition localPos in fittedTemplate.template.positions) {
                SquarePosition finalPos = position + localPos - fittedTemplate.offsetPosition;

                BoardManager.Instance.AnimateSquareView(finalPos);
            }
        }

        public void Clear() {}
    }
}
