/*
 * Handles boosters in a match-3 level: it spends booster items from the inventory, places
 * power-ups and plays the plane sweep when a level starts, picks a booster to recommend, and
 * drives the hammer and rainbow hammer tools. InitLevel takes the level's selected booster set and
 * clears both hammer flags. ActivateBoosters then acts on that set, and SpendBoosters charges each
 * entry in it. A hammer is selected first, which reparents its UI and dims the board; UseHammerOn
 * or UseRainbowHammerOn then spends one item, deselects, and drives the board from callbacks of a
 * spawned animation, keeping user actions locked until the animation's release event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Zenject;

namespace Match3
{
    public class BoosterManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so it points to the last instance that woke; other managers reach this one
        /// through it.
        /// </summary>
        public static BoosterManager Instance;

        [Inject]
        private com.calnero.managers.inventoryManager.InventoryManager inventoryManager;
        [Inject]
        private TutorialManager tutorialManager;
        [Inject]
        private LifeManager lifeManager;
        [Inject]
        private Match3ResultTracker match3ResultTracker;

        public GameObject powerUpCreateParticle;
        public Camera camera;
        public Image leftPanelFade;
        public List<Image> backgroundFades;

        public Transform hammerPlaceholder;
        public Transform rainbowHammerPlaceholder;

        public GameObject doublePlaneAnimation;
        public GameObject hammerAnimation;
        public GameObject rainbowHammerAnimation;
        public GameObject rainbowNotUsableTween;

        private bool isHammerSelected = false;
        private bool isRainbowHammerSelected = false;

        public Match3BoosterItem hammerUIitem;
        public Match3BoosterItem rainbowHammerUIitem;

        /// <summary>
        /// Replaced by reference in InitLevel, so this is the caller's own set. GetSelectedBoosters
        /// hands out the same object, and changes made through either side are seen by both.
        /// </summary>
        private HashSet<BoosterType> selectedBoosters = new HashSet<BoosterType>();

        private void Awake()
        {
            Instance = this;
        }

        #region Game Facts

        /// <summary>
        /// levelModel is not read. Resetting both hammer flags here keeps a selection from a
        /// previous level from carrying over.
        /// </summary>
        public void InitLevel(LevelModel levelModel, HashSet<BoosterType> selectedBoosters)
        {
            this.selectedBoosters = selectedBoosters;
            isHammerSelected = false;
            isRainbowHammerSelected = false;
        }

        #endregion

        #region Booster Facts
        
        public bool IsAnyBoosterSelected()
        {
            return selectedBoosters.Count > 0;
        }

        public bool IsDoublePlaneActive()
        {
            return selectedBoosters.Contains(BoosterType.DoublePlanes);
        }

        public HashSet<BoosterType> GetSelectedBoosters()
        {
            return selectedBoosters;
        }

        #endregion

        #region Booster Actions

        /// <summary>
        /// Charges one item per selected booster and passes the booster's enum value as
        /// reasonItemId. A HashSet holds each type once, so no booster is charged twice in one
        /// call, and types with no stock are skipped by SpendBooster.
        /// </summary>
        public void SpendBoosters(int reasonId)
        {
            if (IsAnyBoosterSelected())
            {
                foreach (BoosterType boosterType in GetSelectedBoosters())
                {
                    SpendBooster(boosterType, reasonId, (int) boosterType);
                }
            }
        }

        /// <summary>
        /// Reads the stock first. Only when it is above zero does it record the use, remove one
        /// item through an exchange of -1, and send the use log; with zero stock nothing is
        /// recorded and no error is raised.
        /// </summary>
        public void SpendBooster(BoosterType boosterType, int reasonId, int reasonItemId = 0)
        {
            int value = inventoryManager.GetValue(ExchangeType.Booster, (int) boosterType);

            if (value > 0)
            {
                MetricsManager.Instance.RecordBoosterUse(boosterType);

                inventoryManager.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Booster, (int) boosterType, -1),
                    reasonId, reasonItemId, MetricsManager.Instance.GenerateLogExtras());

                MetricsManager.Instance.SendBoosterUseLog(boosterType);
            }
        }

        /// <summary>
        /// Calls activationComplete after a one-second delay when any booster is selected, giving
        /// the spawned power-ups and plane animation time to show. With an empty set it calls back
        /// at once, synchronously. Hammer types in the set match none of the branches and do
        /// nothing here.
        /// </summary>
        public void ActivateBoosters(System.Action activationComplete)
        {
            bool isDoublePlaneActive = false;

            if (selectedBoosters.Count > 0)
            {
                foreach (BoosterType boosterType in selectedBoosters)
                {
                    if (boosterType == BoosterType.BombAndFirework)
                    {
                        // BombAndFirework asks for three power-ups; CreatePowerUps may place fewer
                        // if the board offers fewer positions.
                        CreatePowerUps(DropType.Bomb, DropType.FireworkHorizontal, DropType.FireworkVertical);
                    }
                    else
                    if (boosterType == BoosterType.Rainbow)
                    {
                        CreatePowerUps(DropType.Rainbow);
                    }
                    else
                    if (boosterType == BoosterType.DoublePlanes)
                    {
                        // Makes the plane animation play at most once per call.
                        if (!isDoublePlaneActive)
                        {
                            isDoublePlaneActive = true;
                            PlayDoublePlaneAnimation();
                        }
                    }
                }

                // The delay is a fixed one second and does not wait for any animation to finish.
                DOTween.Sequence()
                    .AppendInterval(1f)
                    .OnComplete(() =>
                    {
                        activationComplete();
                    });   
            }
            else
            {
                activationComplete();
            }
        }
        
        #endregion

        #region Powerups
        
        /// <summary>
        /// Pairs the i-th position from StateManager with the i-th power-up and stops at the
        /// shorter list. For example, with three power-ups and two positions, count is 2 and the
        /// vertical firework in the BombAndFirework call is not placed.
        /// </summary>
        public void CreatePowerUps(params DropType[] powerUps)
        {
            List<SquareModel> randomPositions = StateManager.Instance.RandomPowerUpPositions();
            int count = Math.Min(randomPositions.Count, powerUps.Length);

            for (int i = 0; i < count; i++)
            {
                CreatePowerUpAt(randomPositions[i].pos, powerUps[i]);
            }
        }

        #endregion

        #region Recommendation
        
        /// <summary>
        /// Recommends only when the tracker reports a losing streak and the player has exactly one
        /// life left. Candidates are the boosters whose claim tutorial is complete, and one is
        /// picked at random; with only the rainbow claim tutorial done, Rainbow is always returned.
        /// Any other case returns BoosterType.None.
        /// </summary>
        public BoosterType CheckRecommendation()
        {
            if (match3ResultTracker.GetPerformanceConclusion(false) == Match3ResultTracker.Match3Performance.LosesInRow
                && lifeManager.GetLife() == 1) 
            {
                List<BoosterType> recommendations = new List<BoosterType>();

                if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterBombFireworkClaim))
                {
                    recommendations.Add(BoosterType.BombAndFirework);
                }

                if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterRainbowClaim))
                {
                    recommendations.Add(BoosterType.Rainbow);
                }

                if (tutorialManager.IsTutorialComplete(TutorialDataType.BoosterDoublePlaneClaim))
                {
                    recommendations.Add(BoosterType.DoublePlanes);
                }

                if (recommendations.Count > 0)
                {
                    return recommendations.GetRandomElement<BoosterType>();
                }
            }

            return BoosterType.None;
        }
        
        #endregion

        #region Others

        /// <summary>
        /// Flies one plane animation across the screen along the diagonal from the bottom-left
        /// corner to the top-right corner, both taken at the near clip plane.
        /// </summary>
        public void PlayDoublePlaneAnimation()
        {
            Vector3 start = camera.ScreenToWorldPoint(new Vector3(0, 0, camera.nearClipPlane));
            Vector3 end = camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth, camera.pixelHeight, camera.nearClipPlane));

            // Assigning to Vector2 drops z, so the angle is measured in the x-y plane only.
            Vector2 diametralPointLine = end - start;
            float angle = Vector2.SignedAngle(Vector2.right, diametralPointLine);

            // Moving start 3 units back and end 20 units past the corners lets the object enter
            // and leave off screen.
            start -= (Vector3) diametralPointLine.normalized * 3;
            end += (Vector3) diametralPointLine.normalized * 20;

            GameObject animationObj = Instantiate(doublePlaneAnimation, start, Quaternion.identity);
            DoublePlaneAnimationComponent animationComponent = animationObj.GetComponent<DoublePlaneAnimationComponent>();
            // Rotating by angle - 90 turns the object's local up axis onto the diagonal: a
            // diagonal at 30 degrees gives a rotation of -60 degrees, and up then points at 90 +
            // (-60) = 30 degrees.
            animationObj.transform.Rotate(0, 0, angle - 90);

            // SetSpeedBased makes animationSpeed a speed rather than a duration, so the flight
            // time grows with the distance. The object is destroyed when it arrives.
            animationObj.transform.DOMove(end, animationComponent.animationSpeed).SetSpeedBased().SetEase(animationComponent.easeType).OnComplete(() =>
            {
                Destroy(animationObj);
            });
        }

        /// <summary>
        /// Dims the board for hammer targeting. Each background image is tinted gray, and the left
        /// panel overlay is shown and faded to half alpha; both take 0.5 seconds.
        /// </summary>
        public void FadeOut()
        {
            foreach (Image fade in backgroundFades)
            {
                fade.DOKill();
                fade.DOColor(Color.gray, 0.5f);
            }

            // Killing the overlay tween stops an unfinished FadeIn, so its completion callback
            // cannot deactivate the overlay this call just showed.
            leftPanelFade.DOKill();
            leftPanelFade.gameObject.SetActive(true);
            leftPanelFade.DOFade(0.5f, 0.5f);
        }

        /// <summary>
        /// Reverses FadeOut. The overlay is deactivated only once its fade to zero completes.
        /// </summary>
        public void FadeIn()
        {
            foreach (Image fade in backgroundFades)
            {
                fade.DOKill();
                fade.DOColor(Color.white, 0.5f);
            }

            // Killed before the active check, so an unfinished FadeOut tween stops before the fade
            // to zero starts.
            leftPanelFade.DOKill();

            if (leftPanelFade.gameObject.activeSelf)
            {
                leftPanelFade.DOFade(0, 0.5f).OnComplete(() =>
                {
                    leftPanelFade.gameObject.SetActive(false);
                });
            }
        }
        
        /// <summary>
        /// Every call, whether selecting or not, resets hints and cancels the player's pending drop
        /// selection. Selecting moves the hammer UI item onto its placeholder and dims the board.
        /// Deselecting moves the item back under the overlay's parent as its first child, so later
        /// siblings draw over it, and then undims the board.
        /// </summary>
        public void SetHammerSelection(bool selected)
        {
            isHammerSelected = selected;
            HintManager.Instance.Reset();
            PlayerControlManager.Instance.CancelSelection();

            if (selected)
            {
                // SetParent keeps the world position by default, so the item moves into the
                // placeholder's hierarchy without jumping on screen.
                hammerUIitem.transform.SetParent(hammerPlaceholder);
                FadeOut();
                HideHammerHint();
            }
            else
            {
                hammerUIitem.transform.SetParent(leftPanelFade.transform.parent);
                hammerUIitem.transform.SetAsFirstSibling();
                FadeIn();
            }
        }
        
        public bool IsHammerSelected()
        {
            return isHammerSelected;
        }

        /// <summary>
        /// Works like SetHammerSelection for the rainbow hammer item and its placeholder;
        /// isHammerSelected is not touched.
        /// </summary>
        public void SetRainbowHammerSelection(bool selected)
        {
            isRainbowHammerSelected = selected;
            HintManager.Instance.Reset();
            PlayerControlManager.Instance.CancelSelection();

            if (selected)
            {
                rainbowHammerUIitem.transform.SetParent(rainbowHammerPlaceholder);
                FadeOut();
                HideRainbowHammerHint();
            }
            else
            {
                rainbowHammerUIitem.transform.SetParent(leftPanelFade.transform.parent);
                rainbowHammerUIitem.transform.SetAsFirstSibling();
                FadeIn();
            }
        }
        
        public bool IsRainbowHammerSelected()
        {
            return isRainbowHammerSelected;
        }

        /// <summary>
        /// Does its setup in this order: tutorial click report, hints off, user actions locked,
        /// first-move bookkeeping, square animation, one hammer spent, selection cleared and UI
        /// refreshed. The effect on the board happens later, in the touch callback of the spawned
        /// animation.
        /// </summary>
        public void UseHammerOn(SquarePosition position)
        {
            Match3TutorialManager.Instance.SendBoardClickAction();
            HintManager.Instance.DisableHints();
            StateManager.Instance.LockUserActions();
            LimitManager.Instance.MakeFirstMoveActions();

            BoardManager.Instance.AnimateSquareView(position);

            // The item is charged here, before the touch callback checks the square again.
            SpendBooster(BoosterType.Hammer, 100014, (int) BoosterType.Hammer);

            // Deselecting also runs FadeIn and another HintManager reset.
            SetHammerSelection(false);
            RefreshViews();

            // The key includes the position, so hammers on different squares register separately.
            // It is unregistered in the completion callback.
            var trackerKey = AnimationTracker.Instance.RegisterAnimation("Hammer" + position.ToString());

            GameObject hammer = Instantiate(hammerAnimation,
                BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            hammer.transform.SetParent(BoardManager.Instance.animationsRoot);
            HammerAnimationComponent animationComponent = hammer.GetComponent<HammerAnimationComponent>();

            // Runs when the hammer hits. The camera shakes, then the square is read again, because
            // it may have changed or been locked during the swing.
            animationComponent.RegisterTriggerTouchEvent((() =>
            {
                camera.DOShakePosition(animationComponent.CameraShakeDuration, animationComponent.CameraShakeStrength, animationComponent.CameraShakeVibrato);

                // A square locked at impact is left untouched.
                if (!BoardManager.Instance.IsLocked(position))
                {
                    SquareModel square = BoardManager.Instance.GetSquare(position);

                    // For a drop without an obstacle: a rainbow power-up is consumed directly,
                    // counted toward the rainbow target and its container removed; other power-ups
                    // fire through UsePowerUp; a plain drop flies to the target, is removed and
                    // triggers its neighbours. A cookie is left in place.
                    if (square.HasDrop() && !square.HasObstacle())
                    {
                        if (PowerUpManager.Instance.IsPowerUp(square))
                        {
                            if (PowerUpManager.Instance.GetPowerUpType(position) == DropType.Rainbow)
                            {
                                new RainbowConsumer().ConsumeRainbow(position, PowerUpManager.Instance.GetPowerUpType(position));
                                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                                // Removal takes two steps: RemoveContainerAt detaches the model
                                // and returns its guid, then DestroyContainerOf despawns the view.
                                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));
                            }
                            else
                            {
                                PowerUpManager.Instance.UsePowerUp(position);
                            }
                        }
                        else
                        if (!DropManager.Instance.IsCookie(square.container.drop.type))
                        {
                            TargetManager.Instance.CreateDropTween(square.pos, square.container.drop.type, 0f, 0f);
                            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));
                            TriggerRouter.TriggerAround(position, TriggerSource.Neighbor);
                        }

                        // Gnome ice is still hit after the drop is handled, including when the
                        // drop was a cookie.
                        if (GnomeManager.Instance.GetIceObstacle(position) != null)
                        {
                            TriggerRouter.Trigger(position, TriggerSource.Hammer);
                        }
                    }
                    else
                    if (square.HasObstacle())
                    {
                        // Without a plain drop, the first match in the order obstacle, prior
                        // obstacle, block, gnome ice takes the hit with source Hammer.
                        TriggerRouter.Trigger(position, TriggerSource.Hammer);
                    }
                    else
                    if (ObstacleManager.Instance.GetPriorObstacle(position) != null)
                    {
                        TriggerRouter.Trigger(position, TriggerSource.Hammer);
                    }
                    else
                    if (BlockManager.Instance.GetBlock(position) != null)
                    {
                        TriggerRouter.Trigger(position, TriggerSource.Hammer);
                    }
                    else
                    if (GnomeManager.Instance.GetIceObstacle(position) != null)
                    {
                        TriggerRouter.Trigger(position, TriggerSource.Hammer);
                    }
                }
            }));

            // Runs when the hammer lifts: gravity is settled at the square and control goes back
            // to the player.
            animationComponent.RegisterTriggerReleaseEvent((() =>
            {
                GravityManager.Instance.CheckSquareGravity(position);
                StateManager.Instance.UnlockUserActions();
                HintManager.Instance.EnableHints();
            }));

            // Runs last: frees the animation object and its tracker entry.
            animationComponent.RegisterAnimationCompleteEvent((() =>
            {
                Destroy(hammer.gameObject);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
            }));
        }

        /// <summary>
        /// Predicts whether the hammer can act on a square. It returns true for an unlocked square
        /// holding a power-up, a non-cookie drop, an obstacle, gnome ice or a block. It returns
        /// false for a locked square, a cookie without an obstacle, and a square with none of
        /// these.
        /// </summary>
        public bool CanUseHammerOn(SquarePosition position)
        {
            if (!BoardManager.Instance.IsLocked(position))
            {
                SquareModel square = BoardManager.Instance.GetSquare(position);

                if (square.HasDrop() && !square.HasObstacle())
                {
                    if (PowerUpManager.Instance.IsPowerUp(square))
                    {
                        return true;
                    }
                    else
                    if (!DropManager.Instance.IsCookie(square.container.drop.type))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                if (square.HasObstacle())
                {
                    return true;
                }
                else
                if (GnomeManager.Instance.GetIceObstacle(position) != null)
                {
                    return true;
                }
                else
                if (BlockManager.Instance.GetBlock(position) != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Like UseHammerOn, this locks user actions before the swing, and the release handler
        /// unlocks them.
        /// </summary>
        public void UseRainbowHammerOn(SquarePosition position)
        {
            Match3TutorialManager.Instance.SendBoardClickAction();
            HintManager.Instance.DisableHints();
            StateManager.Instance.LockUserActions();
            LimitManager.Instance.MakeFirstMoveActions();

            BoardManager.Instance.AnimateSquareView(position);

            // Charged under the same reason number as the plain hammer, with the rainbow hammer's
            // own enum value as the item id.
            SpendBooster(BoosterType.RainbowHammer, 100014, (int) BoosterType.RainbowHammer);

            SetRainbowHammerSelection(false);
            RefreshViews();

            var trackerKey = AnimationTracker.Instance.RegisterAnimation("RainbowHammer" + position.ToString());

            GameObject hammer = Instantiate(rainbowHammerAnimation,
                BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            hammer.transform.SetParent(BoardManager.Instance.animationsRoot);
            HammerAnimationComponent animationComponent = hammer.GetComponent<HammerAnimationComponent>();

            // Checks the square again at impact, with the same conditions as
            // CanUseRainbowHammerOn; obstacles and gnome ice are not hit by this tool.
            animationComponent.RegisterTriggerTouchEvent((() =>
            {
                camera.DOShakePosition(animationComponent.CameraShakeDuration, animationComponent.CameraShakeStrength, animationComponent.CameraShakeVibrato);

                if (!BoardManager.Instance.IsLocked(position))
                {
                    SquareModel square = BoardManager.Instance.GetSquare(position);

                    if (square.HasDrop() && !square.HasObstacle())
                    {
                        // As in CanUseRainbowHammerOn, power-ups and cookies are rejected.
                        if (!PowerUpManager.Instance.IsPowerUp(square) && !DropManager.Instance.IsCookie(square.container.drop.type))
                        {
                            // The drop type is read before RainbowConsumer runs and is passed to
                            // it together with the position.
                            DropType dropType = square.container.drop.type;
                            new RainbowConsumer().ConsumeRainbowHammer(position, dropType);    
                        }
                    }
                }
            }));  

            animationComponent.RegisterTriggerReleaseEvent((() =>
            {
                GravityManager.Instance.CheckSquareGravity(position);
                StateManager.Instance.UnlockUserActions();
                HintManager.Instance.EnableHints();
            }));

            animationComponent.RegisterAnimationCompleteEvent((() =>
            {
                Destroy(hammer.gameObject);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
            }));
        }

        /// <summary>
        /// True only for an unlocked square holding a drop with no obstacle that is neither a
        /// power-up nor a cookie.
        /// </summary>
        public bool CanUseRainbowHammerOn(SquarePosition position)
        {
            if (!BoardManager.Instance.IsLocked(position))
            {
                SquareModel square = BoardManager.Instance.GetSquare(position);

                if (square.HasDrop() && !square.HasObstacle() && !PowerUpManager.Instance.IsPowerUp(square))
                {
                    if (!DropManager.Instance.IsCookie(square.container.drop.type))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Shows a short floating effect over a square the rainbow hammer cannot use. The effect
        /// rises 100 units in anchored position over 0.5 seconds and is then destroyed.
        /// </summary>
        public void CreateRainbowNotUsableTween(SquarePosition position)
        {
            Vector3 targetGlobalPos = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);

            GameObject tweenObj = Instantiate(rainbowNotUsableTween, targetGlobalPos,
                Quaternion.identity, TargetManager.Instance.dropTweenContainer);

            // Zeroing the local position and then setting the world position again pins the object
            // to the square's world point after it is parented under the drop tween container.
            tweenObj.transform.localPosition = Vector3.zero;
            tweenObj.transform.position = targetGlobalPos;

            RectTransform tweenRt = tweenObj.GetComponent<RectTransform>();

            // SetRelative makes 100 an offset from the current anchored y, not an absolute value.
            // The prefab must carry a RectTransform.
            DOTween.Sequence()
                .Append(tweenRt.DOAnchorPosY(100, 0.5f)
                    .SetRelative(true).SetEase(Ease.OutSine))
                .OnComplete(() =>
                {
                    Destroy(tweenObj);
                });
        }

        public void ShowHammerHint()
        {
            hammerUIitem.ShowHint();
        }

        public void HideHammerHint()
        {
            hammerUIitem.HideHint();
        }

        public void ShowRainbowHammerHint()
        {
            rainbowHammerUIitem.ShowHint();
        }

        public void HideRainbowHammerHint()
        {
            rainbowHammerUIitem.HideHint();
        }

        #endregion

        #region Powerups

        /// <summary>
        /// Replaces the content of a square with a power-up. A creation particle is spawned there,
        /// the old container is removed and destroyed, and DropManager builds the power-up; both
        /// callbacks passed to it are empty.
        /// </summary>
        private void CreatePowerUpAt(SquarePosition position, DropType powerUpType)
        {
            GameObject particle = Instantiate(powerUpCreateParticle,
                BoardManager.Instance.SquarePositionToRealGlobalPosition(position), Quaternion.identity);
            particle.transform.SetParent(BoardManager.Instance.animationsRoot);

            SquareModel square = BoardManager.Instance.GetSquare(position);
            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));

            DropManager.Instance.CreatePowerUp(square.pos, powerUpType, true, () =>
            {
                
            }, () =>
            {
                
            });
        }

        #endregion

        #region Refreshing

        /// <summary>
        /// The null checks let a level run without one or both hammer items.
        /// </summary>
        public void RefreshViews()
        {
            if (hammerUIitem != null)
            {
                hammerUIitem.ResetView();
            }
            
            if (rainbowHammerUIitem != null)
            {
                rainbowHammerUIitem.ResetView();
            }
        }
        
        /// <summary>
        /// Uses the same null handling as RefreshViews.
        /// </summary>
        public void RefreshViewsAfterBuy()
        {
            if (hammerUIitem != null)
            {
                hammerUIitem.RefreshAfterBuy();
            }
            
            if (rainbowHammerUIitem != null)
            {
                rainbowHammerUIitem.RefreshAfterBuy();
            }
        }

        #endregion
        
        #region Clear
        
        public void Clear()
        {
        }
        
        #endregion
    }
}
