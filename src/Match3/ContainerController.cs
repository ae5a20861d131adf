/*
 * Drives the visual motions of one board cell holding a drop and its obstacles: falls, portal
 * hops, swaps, shakes, spawns and destroys. Drop-specific work goes to dropController and obstacle
 * work to obstacleControllers. Each timed animation starts with PrepareAnimation, which kills the
 * running DOTween sequence and runs the pending finisher in immediateCompleteAnimation, so a
 * cut-short animation still fires its callbacks and AnimationTracker unregistration before the
 * next one begins. Animator-driven clips report back through containerAnimationComponent events,
 * which call the same finisher. AnimateTo records the last move so AnimateFallStop can pick a
 * landing clip by direction.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class ContainerController : MonoBehaviour
    {
        [System.NonSerialized]
        public ContainerModel containerModel;
        [System.NonSerialized]
        public ContainerView containerView;
        [System.NonSerialized]
        public DropController dropController;
        public Transform contentRoot;
        public GameObject swapParticlePrefab;
        public GameObject singleSwapParticlePrefab;
        public ContainerAnimationComponent containerAnimationComponent;
        public Animator animator;
        public Animator fallStopAnimator;
        public AnimationCurve fallCurve;
        /// <summary>
        /// Set by AnimateTo to the curve key index where a straight fall ended (0 plus the rows
        /// fallen), or to 2 after a sideways move.
        /// </summary>
        [System.NonSerialized]
        public int lastFallCurveIndex;
        /// <summary>
        /// AnimateFallStop indexes this directly for coconut and ice-cream obstacles, so those
        /// obstacles must have an entry or the lookup throws.
        /// </summary>
        [System.NonSerialized]
        public Dictionary<ObstacleModel, ObstacleController> obstacleControllers = new Dictionary<ObstacleModel, ObstacleController>();
        /// <summary>
        /// Delay after which AnimateTo calls nearEnd, independent of how long the fall itself
        /// takes.
        /// </summary>
        public float fallAnimationReleaseTime = 0.075f;
        /// <summary>
        /// Duration of the linear diagonal move that AnimateTo uses when the column changes.
        /// </summary>
        public float fallAnimationSideTime = 0.2f;

        /// <summary>
        /// Tween of the current DOTween-driven animation; while non-null, the shake methods skip.
        /// </summary>
        private Sequence currentSequence = null;
        /// <summary>
        /// Finisher for the running animation: it performs the callbacks and cleanup the animation
        /// owes, then clears itself. PrepareAnimation and Clear call it to end an animation early,
        /// and clip-complete events call it at the natural end.
        /// </summary>
        private Action immediateCompleteAnimation = null;
        [System.NonSerialized]
        public bool isMoving = false;

        /// <summary>
        /// Direction of the last AnimateTo move, kept for AnimateFallStop; Self until the first
        /// move.
        /// </summary>
        private SquarePosition preFrom = SquarePosition.Self;
        private SquarePosition preTo = SquarePosition.Self;
        public void SetModel(ContainerModel containerModel)
        {
            this.containerModel = containerModel;
        }

        /// <summary>
        /// Moves the container from one square to another: straight falls follow fallCurve, column
        /// changes take a linear move. Three separate timers run: nearEnd after
        /// fallAnimationReleaseTime, onComplete when the move ends, and matchCheck animationTime +
        /// 0.4 s after the start.
        /// </summary>
        public void AnimateTo(SquarePosition from, SquarePosition to, Action nearEnd, Action onComplete, Action matchCheck)
        {
            // Ends whatever this container was animating first, so its pending callbacks fire
            // before this move registers its own.
            PrepareAnimation();
            preFrom = from;
            preTo = to;

            var trackerKey = AnimationTracker.Instance.RegisterAnimation("AnimateTo" + from.ToString() + " " + to.ToString());

            isMoving = true;

            // This timer is not stored in currentSequence, so cutting the move short does not
            // cancel it; nearEnd still fires on schedule.
            var releaseSequence = DOTween.Sequence().AppendInterval(fallAnimationReleaseTime).OnComplete(() =>
            {
                nearEnd();
            });

            Vector3 fromPosition = (Vector3)(BoardManager.Instance.SquarePositionToRealGlobalPosition(from));
            Vector3 toPosition = (Vector3)(BoardManager.Instance.SquarePositionToRealGlobalPosition(to));
            float deltaRow = Mathf.Abs((to.row - from.row));
            // The fall spans curve keys 0 to deltaRow, so fallCurve must hold at least deltaRow +
            // 1 keys. For a curve whose key i holds value i, a 3-row fall runs from keys[0].time
            // to keys[3].time. It ends 3 units below fromPosition, since the displacement is
            // Evaluate(t) minus key 0's value.
            lastFallCurveIndex = 0;
            float diff = fallCurve.keys[lastFallCurveIndex].value;
            float startTime = fallCurve.keys[lastFallCurveIndex].time;
            float endTime = fallCurve.keys[lastFallCurveIndex + ((int)(deltaRow))].time;
            float animationTime = endTime - startTime;
            if (to.col == from.col)
            {
                // DOVirtual.Float advances curve time t from startTime to endTime at linear speed,
                // so the curve's own shape sets the acceleration while the container moves
                // straight down from fromPosition.
                currentSequence = DOTween.Sequence().Append(DOVirtual.Float(startTime, endTime, animationTime, (t) =>
                {
                    transform.position = fromPosition + (fallCurve.Evaluate(t) - diff) * Vector3.down;

                }).SetEase(Ease.Linear));
                lastFallCurveIndex = lastFallCurveIndex + ((int)(deltaRow));
            }
            else
            {
                // Sideways moves ignore the curve and tween to toPosition in
                // fallAnimationSideTime; the matchCheck timer below still uses animationTime
                // computed from deltaRow.
                currentSequence = DOTween.Sequence().Append(transform.DOMove(toPosition, fallAnimationSideTime, false).SetEase(Ease.Linear));
                lastFallCurveIndex = 2;
            }
            // Natural end: the state is cleared before onComplete, so an animation started from
            // inside onComplete finds nothing left to finish. matchCheck is not called here; it
            // comes from its own timer or the finisher.
            currentSequence.OnComplete(() =>
            {
                immediateCompleteAnimation = null;

                currentSequence = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);

                isMoving = false;
                onComplete();
            });

            // Shared by the timer and the finisher so that matchCheck runs once, whichever comes
            // first. The timer is never killed, so an interrupted move would otherwise check
            // twice.
            bool matchCheckCalled = false;

            var matchCheckSequence = DOTween.Sequence().AppendInterval(animationTime + 0.4f).OnComplete(() =>
            {
                if (!matchCheckCalled)
                {
                    matchCheckCalled = true;
                    matchCheck();
                }
            });

            // Runs when PrepareAnimation or Clear cuts the move short: it forces the pending
            // matchCheck and repeats the natural-end cleanup, leaving nearEnd to its own timer.
            immediateCompleteAnimation = () =>
            {
                if (!matchCheckCalled)
                {
                    matchCheckCalled = true;
                    matchCheck();
                }

                immediateCompleteAnimation = null;
                currentSequence = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                isMoving = false;
                onComplete();
            };
        }

        /// <summary>
        /// A generator spawn of a generator-type container plays the container clip. Otherwise a
        /// drop with no obstacle animates its own birth, and with an obstacle or no drop nothing
        /// plays.
        /// </summary>
        public void AnimateSpawn(bool isGeneratorSpawn, bool isGeneratorType)
        {
            if (isGeneratorSpawn && isGeneratorType)
            {
                AnimateGeneratorSpawn();
            }
            else if (containerModel != null && (!containerModel.HasObstacle()) && containerModel.HasDrop())
            {
                dropController.AnimateBorn(isGeneratorSpawn);
            }
        }

        /// <summary>
        /// Plays the PortalIn clip: the clip's start-fall event sends nearEnd and its complete
        /// event runs the finisher below. Both paths check a shared flag, so nearEnd fires once
        /// even if the finisher runs first. Unlike AnimatePortalOut, this finisher does not return
        /// the animator to Idle.
        /// </summary>
        public void AnimatePortalIn(SquarePosition inPosition, Action nearEnd, Action onComplete)
        {
            PrepareAnimation();

            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimatePortalIn" + inPosition.ToString());

            PlayAnimation("PortalIn");

            // The lambda reads the field when the event fires, so it invokes the finisher assigned
            // further down. PrepareAnimation clears these events before the next animation, so a
            // stale event cannot call a later finisher.
            containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });

            bool isNearEndCalled = false;

            containerAnimationComponent.RegisterStartFallEvent(() =>
            {
                if (!isNearEndCalled)
                {
                    isNearEndCalled = true;
                    nearEnd();
                }
            });

            immediateCompleteAnimation = () =>
            {
                // Cleared first, so a callback that starts another animation does not run this
                // finisher again.
                immediateCompleteAnimation = null;
                if (!isNearEndCalled)
                {
                    isNearEndCalled = true;
                    nearEnd();
                }
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                onComplete();
            };
        }

        /// <summary>
        /// Same flow as AnimatePortalIn with the PortalOut clip, plus a return to Idle when
        /// finished.
        /// </summary>
        public void AnimatePortalOut(SquarePosition outPosition, Action nearEnd, Action onComplete)
        {
            PrepareAnimation();

            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimatePortalOut" + outPosition.ToString());

            PlayAnimation("PortalOut");

            containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });

            bool isNearEndCalled = false;

            containerAnimationComponent.RegisterStartFallEvent(() =>
            {
                if (!isNearEndCalled)
                {
                    isNearEndCalled = true;
                    nearEnd();
                }
            });

            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                if (!isNearEndCalled)
                {
                    isNearEndCalled = true;
                    nearEnd();
                }
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                PlayAnimation("Idle");
                onComplete();
            };
        }

        /// <summary>
        /// Plays the GeneratorSpawn clip with no finisher, tracker entry or callbacks; the next
        /// animation simply interrupts it.
        /// </summary>
        public void AnimateGeneratorSpawn()
        {
            PrepareAnimation();
            PlayAnimation("GeneratorSpawn");
        }

        /// <summary>
        /// Chooses the landing clip from the last move's column change: the same column plays the
        /// straight stop, a positive column delta the right-hand one, and any other the left-hand
        /// one. CookieAnimal1 drops reset their own animation first.
        /// </summary>
        public void AniamteDropFallStop(SquarePosition preFrom, SquarePosition preTo)
        {
            if (containerModel.HasDrop() && containerModel.drop.type == DropType.CookieAnimal1)
            {
                dropController.ResetAnimation();
            }
            if (preTo.col == preFrom.col)
            {
                PlayFallStopAnimation("DropFallStop");
            }
            else if (preTo.col - preFrom.col > 0)
            {
                PlayFallStopAnimation("DropFallStopRight");
            }
            else
            {
                PlayFallStopAnimation("DropFallStopLeft");
            }
        }

        public void AnimateIceCubeFallStop()
        {
            PlayFallStopAnimation("IceCubeFallStop");
        }

        public void AnimateIceCubeHint()
        {
            PlayFallStopAnimation("IceCubeHint");
        }

        public void AnimateIceCubeBreak()
        {
            PlayFallStopAnimation("IceCubeBreak");
        }

        public void AnimateCoconutFallStop()
        {
            PlayFallStopAnimation("CoconutFallStop");
        }

        /// <summary>
        /// Runs on fallStopAnimator like the landing clips, so it replaces any landing clip that is
        /// playing.
        /// </summary>
        public void AnimateHoneyClick()
        {
            PlayFallStopAnimation("HoneyClick");
        }

        /// <summary>
        /// Nudges the container away from effectPosition and back, unless another animation is
        /// active. The offset is diff / |diff|^diffParameterA / diffParameterB, a length of
        /// |diff|^(1 − A) / B. With the defaults 2.25 and 2, a cell 1 unit away moves 0.5 units and
        /// one 2 units away about 0.21, so nearer cells shake harder.
        /// </summary>
        public void AnimateShakeAway(SquarePosition effectPosition, SquarePosition selfPosition, ContainerShakeAwayParameters parameters)
        {
            if (immediateCompleteAnimation != null || currentSequence != null)
            {
                return;
            }
            Vector3 effectPositionVector = (Vector3)(BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition));
            Vector3 selfPositionVector = (Vector3)(BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition));
            Vector3 diff = selfPositionVector - effectPositionVector;

            // Snaps to the square's exact position, so the shake starts and ends there.
            transform.position = selfPositionVector;

            currentSequence = DOTween.Sequence().Append(transform.DOMove(selfPositionVector + (diff / Mathf.Pow(diff.magnitude, parameters.diffParameterA)) / parameters.diffParameterB, parameters.firstEaseTime, false).SetEase(parameters.firstEaseType)).Append(transform.DOMove(selfPositionVector, parameters.secondEaseTime, false).SetEase(parameters.secondEaseType)).OnComplete(() => currentSequence = null);
        }

        /// <summary>
        /// Mirror of AnimateShakeAway: the same offset formula pulls the container toward
        /// effectPosition before returning.
        /// </summary>
        public void AnimateShakeClose(SquarePosition effectPosition, SquarePosition selfPosition, ContainerShakeAwayParameters parameters)
        {
            if (immediateCompleteAnimation != null || currentSequence != null)
            {
                return;
            }
            Vector3 effectPositionVector = (Vector3)(BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition));
            Vector3 selfPositionVector = (Vector3)(BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition));
            Vector3 diff = selfPositionVector - effectPositionVector;

            transform.position = selfPositionVector;
            currentSequence = DOTween.Sequence().Append(transform.DOMove(selfPositionVector - (diff / Mathf.Pow(diff.magnitude, parameters.diffParameterA)) / parameters.diffParameterB, parameters.firstEaseTime, false).SetEase(parameters.firstEaseType)).Append(transform.DOMove(selfPositionVector, parameters.secondEaseTime, false).SetEase(parameters.secondEaseType)).OnComplete(() => currentSequence = null);
        }

        /// <summary>
        /// Fixed-constant shake that moves toward the effect, then away, then toward again, and
        /// settles back over 0.75 s in total. Each offset length is |diff|^−1.5 divided by 15, 18
        /// and 25, so a cell 1 unit away moves about 0.067, 0.056 and 0.04 units.
        /// </summary>
        public void AnimateShakeFireworkClose(SquarePosition effectPosition, SquarePosition selfPosition)
        {
            if (immediateCompleteAnimation != null || currentSequence != null)
            {
                return;
            }
            Vector3 effectPositionVector = (Vector3)(BoardManager.Instance.SquarePositionToRealGlobalPosition(effectPosition));
            Vector3 selfPositionVector = (Vector3)(BoardManager.Instance.SquarePositionToRealGlobalPosition(selfPosition));
            Vector3 diff = selfPositionVector - effectPositionVector;

            transform.position = selfPositionVector;
            currentSequence = DOTween.Sequence().Append(transform.DOMove(selfPositionVector + (diff / Mathf.Pow(diff.magnitude, 2.5f)) / -15f, 0.25f, false).SetEase(Ease.OutBack)).Append(transform.DOMove(selfPositionVector + (diff / Mathf.Pow(diff.magnitude, 2.5f)) / 18f, 0.2f, false).SetEase(Ease.OutBack)).Append(transform.DOMove(selfPositionVector + (diff / Mathf.Pow(diff.magnitude, 2.5f)) / -25f, 0.15f, false).SetEase(Ease.OutBack)).Append(transform.DOMove(selfPositionVector, 0.15f, false).SetEase(Ease.InSine)).OnComplete(() => currentSequence = null);
        }

        /// <summary>
        /// Only a drop without obstacles is destroyed here; otherwise neither nearEnd nor
        /// onComplete is called. When TargetManager reports that the drop type can be added, the
        /// drop is removed at once; otherwise it plays its destroy animation.
        /// </summary>
        public void AnimateDestroy(Action nearEnd, Action onComplete)
        {
            if (containerModel != null && (!containerModel.HasObstacle()) && containerModel.HasDrop())
            {
                if (TargetManager.Instance.CanAdd(containerModel.drop.type))
                {
                    dropController.ImmediateDestroy(nearEnd, onComplete);
                }
                else
                {
                    dropController.AnimateDestroy(true, nearEnd, onComplete);
                }
            }
        }

        /// <summary>
        /// Same as AnimateDestroy, but passes false to the drop's destroy animation.
        /// </summary>
        public void AnimatePowerUpDestroy(Action nearEnd, Action onComplete)
        {
            if (containerModel != null && (!containerModel.HasObstacle()) && containerModel.HasDrop())
            {
                if (TargetManager.Instance.CanAdd(containerModel.drop.type))
                {
                    dropController.ImmediateDestroy(nearEnd, onComplete);
                }
                else
                {
                    dropController.AnimateDestroy(false, nearEnd, onComplete);
                }
            }
        }

        /// <summary>
        /// There is no TargetManager check: a drop without obstacles always takes the rainbow
        /// destroy path.
        /// </summary>
        public void AnimateRainbowDestroy(Action nearEnd, Action onComplete)
        {
            if (containerModel != null && (!containerModel.HasObstacle()) && containerModel.HasDrop())
            {
                dropController.AnimateRainbowDestroyStop(nearEnd, onComplete);
            }
        }

        /// <summary>
        /// For target-countable drops this uses the almond-specific animation, which also hands the
        /// tweened object to onStartTween. That branch expects dropController to be an
        /// AlmondDropController.
        /// </summary>
        public void AnimateAlmondDestroy(Action nearEnd, Action<GameObject> onStartTween, Action onComplete)
        {
            if (containerModel != null && (!containerModel.HasObstacle()) && containerModel.HasDrop())
            {
                if (TargetManager.Instance.CanAdd(containerModel.drop.type))
                {
                    (dropController as AlmondDropController).AnimateAlmondDestroy(nearEnd, onStartTween, onComplete);
                }
                else
                {
                    dropController.AnimateDestroy(false, nearEnd, onComplete);
                }
            }
        }

        /// <summary>
        /// Spawns a swap effect under the board's animationsRoot at the container's current
        /// position. Right is the unrotated case. For Left, Up and Down the object is rotated and
        /// its DropSwapParticleComponent gets the opposite angle, while a non-unit offset keeps the
        /// default orientation.
        /// </summary>
        public void AnimateSwapParticles(SquarePosition from, SquarePosition to)
        {
            GameObject particle = Instantiate(swapParticlePrefab, transform.position, Quaternion.identity, BoardManager.Instance.animationsRoot);
            if ((to - from).Equals(SquarePosition.Right))
            {
            }
            else if ((to - from).Equals(SquarePosition.Left))
            {
                particle.transform.Rotate(0f, 0f, -180f);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(180);
            }
            else if ((to - from).Equals(SquarePosition.Up))
            {
                particle.transform.Rotate(0f, 0f, 90f);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(-90);
            }
            else if ((to - from).Equals(SquarePosition.Down))
            {
                particle.transform.Rotate(0f, 0f, -90f);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(90);
            }
        }

        /// <summary>
        /// Same direction handling as AnimateSwapParticles, using the single-swap prefab.
        /// </summary>
        public void AnimateSingleSwapParticle(SquarePosition from, SquarePosition to)
        {
            GameObject particle = Instantiate(singleSwapParticlePrefab, transform.position, Quaternion.identity, BoardManager.Instance.animationsRoot);
            if ((to - from).Equals(SquarePosition.Right))
            {
            }
            else if ((to - from).Equals(SquarePosition.Left))
            {
                particle.transform.Rotate(0f, 0f, -180f);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(180);
            }
            else if ((to - from).Equals(SquarePosition.Up))
            {
                particle.transform.Rotate(0f, 0f, 90f);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(-90);
            }
            else if ((to - from).Equals(SquarePosition.Down))
            {
                particle.transform.Rotate(0f, 0f, -90f);
                particle.GetComponent<DropSwapParticleComponent>().Rotate(90);
            }
        }

        /// <summary>
        /// Restarts the named state from normalized time 0 and evaluates it at once, so its first
        /// pose shows immediately instead of on the next animator update.
        /// </summary>
        private void PlayFallStopAnimation(string name)
        {
            fallStopAnimator.enabled = true;
            fallStopAnimator.Play(name, -1, 0);
            fallStopAnimator.Update(0);
        }

        /// <summary>
        /// Plays the SwapPrimary clip for the moving cell, with its sprites on the Match3.Swap
        /// sorting layer. The finisher restores the saved layers, snaps to the target square and
        /// returns to Idle. Right is unrotated; for Left, Up and Down the container turns so the
        /// clip runs along the swap, while contentRoot turns back by the same angle to keep the
        /// sprites upright. That rotation stays until the next PrepareAnimation.
        /// </summary>
        public void AnimatePrimarySwap(SquarePosition from, SquarePosition to, Action onComplete)
        {
            PrepareAnimation();

            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimatePrimarySwap");

            Dictionary<SpriteRenderer, string> previousLayers = SortingLayerUtils.ChangeAllLayerNames(transform, "Match3.Swap");

            PlayAnimation("SwapPrimary");

            containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });


            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                transform.localPosition = (Vector3)(BoardManager.Instance.SquarePositionToRealLocalPosition(to));
                PlayAnimation("Idle");
                SortingLayerUtils.ApplyPreviousLayers(previousLayers);
                onComplete();
            };

            if ((to - from).Equals(SquarePosition.Right))
            {
            }
            else if ((to - from).Equals(SquarePosition.Left))
            {
                transform.Rotate(0f, 0f, 180f);
                contentRoot.Rotate(0f, 0f, -180f);
            }
            else if ((to - from).Equals(SquarePosition.Up))
            {
                transform.Rotate(0f, 0f, 90f);
                contentRoot.Rotate(0f, 0f, -90f);
            }
            else if ((to - from).Equals(SquarePosition.Down))
            {
                transform.Rotate(0f, 0f, -90f);
                contentRoot.Rotate(0f, 0f, 90f);
            }
        }

        /// <summary>
        /// Counterpart for the other cell, whose unrotated case is Left. Right turns transform and
        /// contentRoot by 180° each, which also leaves the content upright, and Up and Down use the
        /// angles opposite to the primary swap. No sorting layers change here.
        /// </summary>
        public void AnimateSecondarySwap(SquarePosition from, SquarePosition to, Action onComplete)
        {
            PrepareAnimation();

            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateSecondarySwap" + from.ToString() + " " + to.ToString());

            PlayAnimation("SwapSecondary");

            containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });

            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                transform.localPosition = (Vector3)(BoardManager.Instance.SquarePositionToRealLocalPosition(to));
                PlayAnimation("Idle");
                onComplete();
            };

            if ((to - from).Equals(SquarePosition.Right))
            {
                transform.Rotate(0f, 0f, 180f);
                contentRoot.Rotate(0f, 0f, 180f);
            }
            else if ((to - from).Equals(SquarePosition.Left))
            {
            }
            else if ((to - from).Equals(SquarePosition.Up))
            {
                transform.Rotate(0f, 0f, -90f);
                contentRoot.Rotate(0f, 0f, 90f);
            }
            else if ((to - from).Equals(SquarePosition.Down))
            {
                transform.Rotate(0f, 0f, 90f);
                contentRoot.Rotate(0f, 0f, -90f);
            }
        }

        /// <summary>
        /// Uses the primary swap's orientation but changes no layers and does not reposition; the
        /// finisher only returns to Idle and calls onComplete.
        /// </summary>
        public void AnimateSwapUnavailable(SquarePosition from, SquarePosition to, Action onComplete)
        {
            PrepareAnimation();

            var trackerKey = AnimationTracker.Instance.RegisterAnimation(gameObject, "AnimateSwapUnavailable");

            PlayAnimation("SwapUnavailable");

            containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });


            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                PlayAnimation("Idle");
                onComplete();
            };

            if ((to - from).Equals(SquarePosition.Right))
            {
            }
            else if ((to - from).Equals(SquarePosition.Left))
            {
                transform.Rotate(0f, 0f, 180f);
                contentRoot.Rotate(0f, 0f, -180f);
            }
            else if ((to - from).Equals(SquarePosition.Up))
            {
                transform.Rotate(0f, 0f, 90f);
                contentRoot.Rotate(0f, 0f, -90f);
            }
            else if ((to - from).Equals(SquarePosition.Down))
            {
                transform.Rotate(0f, 0f, -90f);
                contentRoot.Rotate(0f, 0f, 90f);
            }
        }

        /// <summary>
        /// Has no onComplete and no tracker entry; its finisher restores the square position and
        /// both rotations. In the same row, diffCol &gt; 0 turns −90° and any other value +90°;
        /// diffRow &lt; 0 turns 180°, and diffRow &gt; 0 leaves the clip unrotated.
        /// </summary>
        public void AnimateFireworkShake(SquarePosition pos, int diffCol, int diffRow)
        {
            if (isMoving)
            {
                return;
            }
            PrepareAnimation();

            PlayAnimation("FireworkShake");
            immediateCompleteAnimation = () =>
            {
                immediateCompleteAnimation = null;
                transform.localPosition = (Vector3)(BoardManager.Instance.SquarePositionToRealLocalPosition(pos));
                transform.localRotation = Quaternion.identity;
                contentRoot.localRotation = Quaternion.identity;
                PlayAnimation("Idle");
            };

            containerAnimationComponent.RegisterAnimationCompleteEvent(() =>
            {
                immediateCompleteAnimation();
            });
            if (diffRow == 0)
            {
                if (diffCol > 0)
                {
                    transform.Rotate(0f, 0f, -90f);
                    contentRoot.Rotate(0f, 0f, 90f);
                }
                else
                {
                    transform.Rotate(0f, 0f, +90f);
                    contentRoot.Rotate(0f, 0f, -90f);
                }
            }
            else if (diffRow < 0)
            {
                transform.Rotate(0f, 0f, 180f);
                contentRoot.Rotate(0f, 0f, 180f);
            }
        }

        /// <summary>
        /// Plays the landing reaction for whatever the cell holds. A drop without obstacles uses
        /// the direction of the last AnimateTo, while an obstacle is judged by obstacles[0], not by
        /// priority. Ice cubes play only the container clip, and coconuts and IceCream1 both use
        /// the coconut landing clip plus a reaction on the obstacle's controller. Other obstacle
        /// types do nothing.
        /// </summary>
        public void AnimateFallStop()
        {
            if (containerModel != null)
            {
                if (!containerModel.HasObstacle() && containerModel.HasDrop())
                {
                    if (this.dropController.model.type == DropType.CookieAnimal1)
                    {
                        // CookieAnimal1 drops must have a child named FallAudio carrying a
                        // Match3SoundComponent.
                        this.dropController.transform.Find("FallAudio").GetComponent<Match3SoundComponent>().PlayAudio();
                    }
                    AniamteDropFallStop(preFrom, preTo);
                }
                else if (containerModel.HasObstacle())
                {
                    if (containerModel.obstacles[0].type == ObstacleType.IceCube1 || containerModel.obstacles[0].type == ObstacleType.IceCube2)
                    {
                        AnimateIceCubeFallStop();
                    }
                    else if (containerModel.obstacles[0].type == ObstacleType.Coconut1 || containerModel.obstacles[0].type == ObstacleType.Coconut2 || containerModel.obstacles[0].type == ObstacleType.Coconut3)
                    {
                        AnimateCoconutFallStop();
                        obstacleControllers[containerModel.obstacles[0]].AnimateClick();
                    }
                    else if (containerModel.obstacles[0].type == ObstacleType.IceCream1)
                    {
                        AnimateCoconutFallStop();
                        obstacleControllers[containerModel.obstacles[0]].AnimateIceCreamFallStop();
                    }
                }
            }
        }

        /// <summary>
        /// Delegated to the drop; with no drop, onComplete is never called.
        /// </summary>
        public void AnimateCreatePowerUp(SquarePosition from, SquarePosition to, Action onComplete)
        {
            if (containerModel.HasDrop())
            {
                dropController.AnimateCreatePowerUp(from, to, onComplete);
            }
        }

        /// <summary>
        /// As above: without a drop, neither callback is called.
        /// </summary>
        public void AnimateSpawnPowerUp(SquarePosition pos, bool isFast, Action nearEnd, Action onComplete)
        {
            if (containerModel.HasDrop())
            {
                dropController.AnimateSpawnPowerUp(pos, isFast, nearEnd, onComplete);
            }
        }

        /// <summary>
        /// Only the fall-stop animator is reset; the main animator keeps its state.
        /// </summary>
        public void ResetAnimation()
        {
            PlayFallStopAnimation("Idle");
        }

        private void PlayAnimation(string name)
        {
            animator.enabled = true;
            animator.Play(name, -1, 0);
            animator.Update(0);
        }

        /// <summary>
        /// Kill(false) stops the tween without firing its OnComplete, so the finisher called next
        /// is where the interrupted animation's callbacks run. Clearing clip events keeps a late
        /// event from calling the next finisher, and resetting both rotations undoes orientation
        /// left by swap or shake animations.
        /// </summary>
        private void PrepareAnimation()
        {
            if (currentSequence != null)
            {
                currentSequence.Kill(false);
                currentSequence = null;
            }

            if (immediateCompleteAnimation != null)
            {
                immediateCompleteAnimation();
                immediateCompleteAnimation = null;
            }
            containerAnimationComponent.ClearEvents();

            transform.localRotation = Quaternion.identity;
            contentRoot.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// Same teardown as PrepareAnimation, but without resetting rotations.
        /// </summary>
        public void Clear()
        {
            if (currentSequence != null)
            {
                currentSequence.Kill(false);
                currentSequence = null;
            }

            if (immediateCompleteAnimation != null)
            {
                immediateCompleteAnimation();
                immediateCompleteAnimation = null;
            }
            containerAnimationComponent.ClearEvents();
        }
    }
}
