/*
 * Fires power-up drops. Single power-ups are dispatched by type, pairs are dispatched as combos,
 * and squares hit by a blast go through TriggerByPowerUp. Each firing hands the effect to one of
 * four consumer objects, credits target counters, records metrics and then removes the power-up's
 * container. Also offers type and priority queries, plus two radial shake animations over all base
 * squares, delayed with DOTween. Clear resets the four consumers.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Match3 {

    public class PowerUpManager : MonoBehaviour {
        public static PowerUpManager Instance;

        public PowerUpAnimationHelper powerUpAnimationHelper;

        /// <summary>
        /// Created in code rather than by Unity serialization, so every instance starts with fresh
        /// consumers.
        /// </summary>
        [NonSerialized]
        public BombConsumer bombConsumer = new BombConsumer();
        [NonSerialized]
        public FireworkConsumer fireworkConsumer = new FireworkConsumer();
        [NonSerialized]
        public RainbowConsumer rainbowConsumer = new RainbowConsumer();
        [NonSerialized]
        public PlaneConsumer planeConsumer = new PlaneConsumer();

        void Awake() {
            Instance = this;
        }

        /// <summary>
        /// The exact one-argument overload is chosen over the ones with optional parameters, so
        /// this is a plain, recorded use.
        /// </summary>
        public bool UsePowerUp(SquarePosition position) {
            return UsePowerUp(position, DropType.None, false);
        }

        public bool UsePowerUp(SquarePosition position, bool isCreatedByCombo = false) {
            return UsePowerUp(position, DropType.None, isCreatedByCombo);
        }

        public bool UsePowerUp(SquarePosition position, 
                                    DropType selectedType = DropType.None, 
                                            bool isCreatedByCombo = false
                                                                            ) {
            // The type is read from the board. selectedType is passed only to the rainbow
            // consumer.
            DropType type = GetPowerUpType(position);

            if(type == DropType.Bomb) {
                bombConsumer.ConsumeBomb(position);

                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
            }
            else if(type == DropType.FireworkHorizontal
                    || type == DropType.FireworkVertical) {

                fireworkConsumer.ConsumeFireworkPowerUp(position, type, true);

                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
            }
            else if(type == DropType.Rainbow 
                && (StateManager.Instance.state == BoardState.Complete 
                    || !StateManager.Instance.IsUserActionsLocked())) {

                rainbowConsumer.ConsumeRainbow(position, selectedType);

                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
            }
            else if(type == DropType.Plane) {
				planeConsumer.ConsumePlane(position);

                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
			}
            else {
                // No effect, no target credit, no metrics and no container removal for
                // non-power-ups or a blocked rainbow.
                return false;
            }

            // Uses created by a combo are not recorded here.
            if(!isCreatedByCombo) {
                MetricsManager.Instance.RecordPowerUpUse(type); 
            }

            // The container is removed after the consumer has started, so the consumer still sees
            // the power-up at its square.
            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(BoardManager.Instance.GetSquare(position)));

            // On a completed board each fired power-up also produces a coin tween.
            if(StateManager.Instance.state == BoardState.Complete) {
                TargetManager.Instance.CreateCoinTween(position, type);
            }

            return true;
        }

        /// <summary>
        /// For rainbow–bomb, plane–firework, plane–bomb and rainbow–plane pairs, the positions are
        /// reordered so that the rainbow or plane comes first. Bomb–firework and rainbow–firework
        /// pass them unchanged. The last argument is secondaryPosition in every branch.
        /// </summary>
        public void UseCombo(SquarePosition primaryPosition, SquarePosition secondaryPosition) {
            DropType primaryPowerUpType = GetPowerUpType(primaryPosition);
            DropType secondaryPowerUpType = GetPowerUpType(secondaryPosition);

            // Each branch credits one target per power-up in the pair.
            if(primaryPowerUpType == DropType.Bomb && secondaryPowerUpType == DropType.Bomb) {
                bombConsumer.ConsumeBombBomb(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
            }
            else if(primaryPowerUpType == DropType.Bomb
                    && (secondaryPowerUpType == DropType.FireworkHorizontal
                        || secondaryPowerUpType == DropType.FireworkVertical)) {
                fireworkConsumer.ConsumeBombFirework(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
            }
            else if(secondaryPowerUpType == DropType.Bomb
                    && (primaryPowerUpType == DropType.FireworkHorizontal
                        || primaryPowerUpType == DropType.FireworkVertical)) {
                fireworkConsumer.ConsumeBombFirework(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
            }
            else if((primaryPowerUpType == DropType.FireworkHorizontal
                    || primaryPowerUpType == DropType.FireworkVertical)
                    && (secondaryPowerUpType == DropType.FireworkHorizontal
                        || secondaryPowerUpType == DropType.FireworkVertical)) {
                fireworkConsumer.ConsumeFireworkFirework(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
            }
            else if(primaryPowerUpType == DropType.Rainbow && secondaryPowerUpType == DropType.Bomb) {
                rainbowConsumer.ConsumeRainbowBomb(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
            }
            else if(secondaryPowerUpType == DropType.Rainbow && primaryPowerUpType == DropType.Bomb) {
                rainbowConsumer.ConsumeRainbowBomb(secondaryPosition, primaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
            }
            else if(primaryPowerUpType == DropType.Rainbow && secondaryPowerUpType == DropType.Rainbow) {
                rainbowConsumer.ConsumeRainbowRainbow(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
            }
            else if(primaryPowerUpType == DropType.Rainbow
                    && (secondaryPowerUpType == DropType.FireworkHorizontal
                        || secondaryPowerUpType == DropType.FireworkVertical)) {
                rainbowConsumer.ConsumeRainbowFirework(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
            }
            else if(secondaryPowerUpType == DropType.Rainbow
                    && (primaryPowerUpType == DropType.FireworkHorizontal
                        || primaryPowerUpType == DropType.FireworkVertical)) {
                rainbowConsumer.ConsumeRainbowFirework(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			} 
			else if (primaryPowerUpType == DropType.Plane
				&& (secondaryPowerUpType == DropType.FireworkHorizontal
					|| secondaryPowerUpType == DropType.FireworkVertical))
			{
				planeConsumer.ConsumePlaneFirework(primaryPosition, secondaryPosition, secondaryPowerUpType, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
			} 
			else if (secondaryPowerUpType == DropType.Plane
				&& (primaryPowerUpType == DropType.FireworkHorizontal
					|| primaryPowerUpType == DropType.FireworkVertical))
			{
				planeConsumer.ConsumePlaneFirework(secondaryPosition, primaryPosition, primaryPowerUpType, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Firework, 1);
			}
			else if(primaryPowerUpType == DropType.Plane && secondaryPowerUpType == DropType.Bomb) 
			{
				planeConsumer.ConsumePlaneBomb(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
			} 
			else if (secondaryPowerUpType == DropType.Plane && primaryPowerUpType == DropType.Bomb)
			{
				planeConsumer.ConsumePlaneBomb(secondaryPosition, primaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Bomb, 1);
			}
			
			else if (primaryPowerUpType == DropType.Plane && secondaryPowerUpType == DropType.Plane)
			{
				planeConsumer.ConsumePlanePlane(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
			} 
			else if (primaryPowerUpType == DropType.Rainbow && secondaryPowerUpType == DropType.Plane) 
			{
				rainbowConsumer.ConsumeRainbowPlane(primaryPosition, secondaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			} 
			else if (secondaryPowerUpType == DropType.Rainbow && primaryPowerUpType == DropType.Plane) 
			{
				rainbowConsumer.ConsumeRainbowPlane(secondaryPosition, primaryPosition, secondaryPosition);

                TargetManager.Instance.AddToTarget(TargetType.Plane, 1);
                TargetManager.Instance.AddToTarget(TargetType.Rainbow, 1);
			}

			// A pair that matched no branch runs no consumer and credits no target, but is still
			// recorded and removed below. Both types are recorded here, along with one combo use.
			MetricsManager.Instance.RecordPowerUpUse(primaryPowerUpType);
            MetricsManager.Instance.RecordPowerUpUse(secondaryPowerUpType);

            MetricsManager.Instance.RecordComboUse();

            // Both containers are removed after the consumers have started, as in UsePowerUp.
            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(BoardManager.Instance.GetSquare(primaryPosition)));
            ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(BoardManager.Instance.GetSquare(secondaryPosition)));
        }

        /// <summary>
        /// Handles a square hit by a blast. A normal drop marked affectedByPowerUp is destroyed,
        /// and a stable power-up is chained. A locked or obstacle-covered square skips these, but
        /// still reaches the trigger routing and animation at the end.
        /// </summary>
        public void TriggerByPowerUp(SquarePosition position, string source = "", bool checkGravity = true) {
            if(!BoardManager.Instance.IsLocked(position)) {
                SquareModel model = BoardManager.Instance.GetSquare(position);

                if(!model.HasObstacle()) {
                    if(!IsPowerUp(position)) {
                        if(model.HasDrop() && model.container.drop.affectedByPowerUp) {
                            TargetManager.Instance.CreateDropTween(model.pos, model.container.drop.type);

                            // The lock key is the string concatenation of position and source, so
                            // blasts from different sources hold separate locks. The unlock must
                            // use the same key.
                            BoardManager.Instance.LockSquare(position, position + source);

                            DropManager.Instance.DestroyDropByPowerUp(position, () => {
                                BoardManager.Instance.UnlockSquare(position, position + source);

                                if(checkGravity) {
                                    GravityManager.Instance.CheckSquareGravity(position);
                                }
                            }, () => { });
                        }
                        else if(checkGravity) {
                            GravityManager.Instance.CheckSquareGravity(position);
                        }
                    }
                    else if(GravityManager.Instance.IsStable(position)) {
                        UsePowerUp(position);
                    }
                }
            }

            // Runs for every call, including locked and obstacle-covered squares.
            TriggerRouter.Trigger(position, TriggerSource.PowerUp);

            BoardManager.Instance.AnimateSquareView(position);
        }

        /// <summary>
        /// Every Base square waits in proportion to its distance from the center. Squares with
        /// SingleDistanceTo ≤ 1 use that value, the rest use EuclideanDistanceTo, and the result is
        /// divided by timeDelayParameter: a distance of 2 with parameter 10 waits 0.2 s.
        /// </summary>
        public void ShakeAllAway(SquarePosition center, ContainerShakeAwayParameters parameters) {
            foreach(SquareModel model in BoardManager.Instance) {
                if(model.type != SquareType.Base) {
                    continue;
                }

                float delayTime = 0f;

                if(model.pos.SingleDistanceTo(center) <= 1) {
                    delayTime = model.pos.SingleDistanceTo(center);
                }
                else {
                    delayTime = model.pos.EuclideanDistanceTo(center);
                }

                DOTween.Sequence().AppendInterval(delayTime / parameters.timeDelayParameter).OnComplete(() => {
                    // Re-checked when the delay ends, because the square's contents may have
                    // changed while waiting.
                    if(!model.IsEmpty() && !model.container.HasObstacle() && model.container.HasDrop()) {
                        ContainerManager.Instance.GetContainerController(model).AnimateShakeAway(center, model.pos, parameters);
                    }
                });
            }
        }

        /// <summary>
        /// Same timing as ShakeAllAway, but plays the close animation instead.
        /// </summary>
        public void ShakeAllClose(SquarePosition center, ContainerShakeAwayParameters parameters) {
            foreach(SquareModel model in BoardManager.Instance) {
                if(model.type != SquareType.Base) {
                    continue;
                }

                float delayTime = 0f;

                if(model.pos.SingleDistanceTo(center) <= 1) {
                    delayTime = model.pos.SingleDistanceTo(center);
                }
                else {
                    delayTime = model.pos.EuclideanDistanceTo(center);
                }

                DOTween.Sequence().AppendInterval(delayTime / parameters.timeDelayParameter).OnComplete(() => {
                    if(!model.IsEmpty() && !model.container.HasObstacle() && model.container.HasDrop()) {
                        ContainerManager.Instance.GetContainerController(model).AnimateShakeClose(center, model.pos, parameters);
                    }
                });
            }
        }

        public bool IsPowerUp(SquarePosition pos) {
            return IsPowerUp(BoardManager.Instance.GetSquare(pos));
        }

        /// <summary>
        /// A square without a drop is never a power-up.
        /// </summary>
        public bool IsPowerUp(SquareModel model) {
            return model.HasDrop() && IsPowerUp(model.container.drop);
        }

        public bool IsPowerUp(DropModel dropModel) {
            return dropModel.isPowerUp;
        }

        [Obsolete("This property is obsolete. Use IsPowerUp(DropModel dropModel) instead.",false)]
        public bool IsPowerUp(DropType type) {
            switch(type) {
                case DropType.Bomb:
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                case DropType.Rainbow:
                case DropType.Plane:
                    return true;
                default:
                    return false;
            }
        }

        public DropType GetPowerUpType(SquarePosition pos) {
            return GetPowerUpType(BoardManager.Instance.GetSquare(pos));
        }

        /// <summary>
        /// Returns the type of any drop, not only power-ups, so callers compare the result with the
        /// power-up types.
        /// </summary>
        public DropType GetPowerUpType(SquareModel model) {
            if(model.HasDrop()) {
                return model.container.drop.type;
            }
            else {
                return DropType.None;
            }
        }

        /// <summary>
        /// Rainbow 40, firework 30, bomb 20, plane 10; any other type gets 0.
        /// </summary>
        public int GetPowerUpPriority(DropType powerupType) {
            switch(powerupType) {
                case DropType.Plane:
                    return 10;
                case DropType.Bomb:
                    return 20;
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                    return 30;
                case DropType.Rainbow:
                    return 40;
            }

            return 0;
        }

        /// <summary>
        /// Only the consumers hold state here that needs clearing between levels.
        /// </summary>
        public void Clear() {
            bombConsumer.Clear();
            fireworkConsumer.Clear();
            rainbowConsumer.Clear();
            planeConsumer.Clear();
        }
    }
}
