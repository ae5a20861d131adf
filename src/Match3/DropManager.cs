/*
 * Creates, spawns and removes the drops held in board containers, keeping the square model, the
 * pooled drop GameObject and the container controller in step. Creation has two phases:
 * CreateDropModel fills the model and updates LimitManager counters, then
 * CreateDropObjectFromModel spawns a prefab through TrashMan and binds it to the container
 * controller; CreateDrop runs both. The removal methods start a container animation, detach the
 * container from the model at once, and destroy the container object only in the final animation
 * callback. The plural variants count per-position callbacks so the caller's callbacks fire once
 * for the whole group.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Match3 {
    public class DropManager : MonoBehaviour {
        
        /// <summary>
        /// Set in Awake, and read by GetDropPrefab as well as by callers.
        /// </summary>
        public static DropManager Instance;

        public GameObject dropPrefab;

        public Sprite dropColor6;
        public Sprite dropGlowColor6;
        public Sprite dropBomb;
        public Sprite dropFirework;
        public Sprite dropRainbow;
        public Sprite dropAnyPowerUp;
        public Sprite anyCookie;
        public Sprite dropCookieAnimal1;
        public Sprite dropCookieAnimal2;
        public Sprite dropCookieAnimal3;
        
        public Sprite dropBarrel;
        public Sprite boxObstacle;
        public Sprite biscuitObstacle;
        public Sprite chainObstacle;
        public Sprite stoneObstacle;
        public Sprite candleObstacle;
        public Sprite gnomeSprite;
        public Sprite dropCoconut;
        public Sprite dropIceCube;

        public Sprite breadsterTarget;
        public Sprite cupcakeTarget;
        public Sprite jamTargetSprite;
        public Sprite carpetTargetSprite;
        public Sprite honeyTargetSprite;
        public Sprite almondTargetSprite;
        public Sprite almondTweenSprite;
        public Sprite iceCreamTargetSprite;
        public Sprite gnomeTargetSprite;
        public Sprite iceTargetSprite;
        public Sprite boxTargetSprite;

        public GameObject dropBombPrefab;
        public GameObject dropFireworkPrefab;
        public GameObject dropRainbowPrefab;
        public GameObject dropPlanePrefab;
        public GameObject dropColorPrefab;
        public GameObject cookieAnimalPrefab;
        public GameObject almondPrefab;

        private void Awake() {
            Instance = this;
        }

        /// <summary>
        /// Spawns objects for every square of the level; squares without a drop are skipped inside
        /// CreateDropObjectFromModel, so the models must already be filled.
        /// </summary>
        public void InitLevel(LevelModel levelModel) {
            foreach(SquareModel squareModel in levelModel.squares.Values) {
                CreateDropObjectFromModel(squareModel.pos);
            }
        }

        public void CreateDrop(SquarePosition position, DropType dropType, bool isStable) {
            if(dropType == DropType.None) return;
            // The model must exist before the object pass, which reads square.container.drop to
            // pick the prefab.
            CreateDropModel(BoardManager.Instance.GetSquare(position), dropType, isStable);
            CreateDropObjectFromModel(position);
        }

        public void CreateDropModel(SquareModel square, DropType dropType, bool isStable) {
            if(dropType == DropType.None) return;
            // A container model is created only on an empty square; an existing container is
            // reused and its stable flag is overwritten.
            if(square.IsEmpty()) ContainerManager.Instance.CreateContainerModel(square); //create empty container
            square.container.stable = isStable;
            
            // RandomColor draws from the level's drop set until the drawn colour makes no initial
            // match at this square. Each rejected colour leads to a retry on GetSubDropSet of that
            // colour. If the set runs out, the drop assigned last is kept.
            if(dropType == DropType.RandomColor) {
                DropSet randomDropSet = LevelManager.Instance.currentLevelData.dropSet;
                while(randomDropSet.dropTypes.Count > 0) {
                    DropType newDropType = randomDropSet.GetRandomDropType(false);
                    square.container.drop = DropModelFactory.Create(newDropType);
                    if(!MatchManager.Instance.CheckInitialBoardMatches(square.pos)) break;
                    randomDropSet = randomDropSet.GetSubDropSet(newDropType);
                }
            }
            else square.container.drop = DropModelFactory.Create(dropType); //create drop parameter

            // Counts the final drop type, so a RandomColor request is counted as the colour
            // actually chosen.
            LimitManager.Instance.AddToCounter(square, square.container.drop.type);
        }

        public void CreateDropObjectFromModel(SquarePosition position) {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            // Squares without a drop get no container object or drop object here.
            if(!square.HasDrop()) return;
            ContainerManager.Instance.CreateContainerObjFromModel(square);
            Transform containerContentRoot = ContainerManager.Instance.GetContainerContentRoot(square).transform;
            // Spawned from the TrashMan pool at the content root, then parented there with a zero
            // local position so it sits exactly on that root. GetDropPrefab returns null for types
            // it does not map.
            GameObject dropObj = TrashMan.spawn(GetDropPrefab(square.container.drop.type), containerContentRoot.position, Quaternion.identity);
            dropObj.transform.SetParent(containerContentRoot);
            dropObj.transform.localPosition = Vector3.zero;
            dropObj.GetComponent<DropController>().SetDrop(square.container.drop);
            // The controller gets the container model first and then the new drop controller; only
            // after that are sprite rotations reset and the container view updated.
            ContainerManager.Instance.GetContainerController(square).SetModel(square.container);
            ContainerManager.Instance.GetContainerController(square).dropController = dropObj.GetComponent<DropController>();
            ContainerManager.Instance.GetContainerController(square).dropController.view.ResetSpriteRotations();
            ContainerManager.Instance.GetContainerController(square).containerView.UpdateView();
        }

        /// <summary>
        /// Replaces any drop object on the square with a stable power-up that cannot be matched.
        /// The square stays locked until the spawn animation reaches its near-end point.
        /// </summary>
        public void CreatePowerUp(SquarePosition position, DropType dropType, bool isFast, Action nearEnd, Action onComplete) {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            if(square.HasDrop()) DestroyDropObj(square);
            CreateDrop(position, dropType, true);
            square.container.drop.isMatchable = false;
            // The lock key is the position's string form plus a suffix, and UnlockSquare must
            // receive the same key.
            BoardManager.Instance.LockSquare(position, position + "PowerUpSpawn");
            ContainerManager.Instance.GetContainerController(square).AnimateSpawnPowerUp(position, isFast, () => {
                BoardManager.Instance.UnlockSquare(position, position + "PowerUpSpawn");
                nearEnd();
            }, () => {
                onComplete();
            });
        }

        /// <summary>
        /// Positions with no container do nothing, and neither callback is called.
        /// </summary>
        public void RemoveDrop(SquarePosition position, Action nearEnd, Action onComplete) {
            if(ContainerManager.Instance.HasContainerAt(position)) {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                // The lambdas capture this variable rather than its value, so the completion
                // callback reads the Guid assigned below when it runs after that assignment.
                Guid containerGuid = Guid.Empty;
                ContainerController container = ContainerManager.Instance.GetContainerController(square);
                container.AnimateDestroy(() => {
                    nearEnd();
                }, () => {
                    onComplete();
                    if(!square.HasObstacle()) {
                        ContainerManager.Instance.DestroyContainerOf(containerGuid);
                    }
                });
                // With an obstacle present the container stays attached and only the drop
                // animation plays. Otherwise the container is detached from the model now and its
                // object is destroyed on completion.
                if(!square.HasObstacle()) {
                    containerGuid = ContainerManager.Instance.RemoveContainerAt(square);
                }
                // Neighbours are triggered at once, without waiting for the animation.
                TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy);
            }
        }

        /// <summary>
        /// Each callback fires once, when its counter reaches positions.Count, and positions
        /// without a container count as already finished. For example, with three positions of
        /// which one is empty, both counters start at 1 and the callbacks fire after the other two
        /// report.
        /// </summary>
        public void RemoveDrops(List<SquarePosition> positions, Action nearEnd, Action onComplete) {
            int completeCount = 0;
            int nearEndCount = 0;
            int targetCount = positions.Count;
            foreach(var coordinate in positions) {
                if(ContainerManager.Instance.HasContainerAt(coordinate)) {
                    RemoveDrop(coordinate, () => {
                        nearEndCount++;
                        if(nearEndCount == targetCount) {
                            nearEnd();
                        }
                    }, () => {
                        completeCount++;
                        if(completeCount == targetCount) {
                            onComplete();
                        }
                    });
                } else {
                    nearEndCount++;
                    completeCount++;
                }
            }
        }

        /// <summary>
        /// Returns the drop object to the pool and clears the controller's reference; the drop
        /// model is left as it is.
        /// </summary>
        private void DestroyDropObj(SquareModel square) {
            ContainerController containercontroller = ContainerManager.Instance.GetContainerController(square);
            if(containercontroller.dropController != null) {
                containercontroller.dropController.Clear();
                TrashMan.despawn(containercontroller.dropController.gameObject);
                containercontroller.dropController = null;
            }
        }

        /// <summary>
        /// Animates the drop from 'from' toward 'to' and animates the source square view. Unless
        /// the square has an obstacle, it also clears the drop model and detaches the container
        /// before the animation ends.
        /// </summary>
        public void MergeDrop(SquarePosition from, SquarePosition to, Action onComplete) {
            if(ContainerManager.Instance.HasContainerAt(from)) {
                SquareModel square = BoardManager.Instance.GetSquare(from);
                Guid containerGuid = Guid.Empty;
                ContainerController container = ContainerManager.Instance.GetContainerController(square);
                container.AnimateCreatePowerUp(from, to, () => {
                    if(!square.HasObstacle()) ContainerManager.Instance.DestroyContainerOf(containerGuid);
                    onComplete();
                });
                BoardManager.Instance.AnimateSquareView(from);
                if(!square.HasObstacle()) {
                    square.container.drop = null;
                    containerGuid = ContainerManager.Instance.RemoveContainerAt(square);
                }
                TriggerRouter.TriggerAround(from, TriggerSource.DropDestroy);
            }
        }

        /// <summary>
        /// Uses the same counting scheme as RemoveDrops, with a single completion callback.
        /// </summary>
        public void MergeDrops(List<SquarePosition> fromPositions, SquarePosition to, Action onComplete) {
            int completeCount = 0;
            int targetCount = fromPositions.Count;
            foreach(var coordinate in fromPositions) {
                if(ContainerManager.Instance.HasContainerAt(coordinate)) {
                    MergeDrop(coordinate, to, () => {
                        completeCount++;
                        if(completeCount == targetCount) {
                            onComplete();
                        }
                    });
                } else {
                    completeCount++;
                }
            }
        }

        /// <summary>
        /// Unlike RemoveDrop, the container is detached and destroyed even when the square has an
        /// obstacle. An empty position still calls both callbacks at once, so grouped counters
        /// advance.
        /// </summary>
        public void DestroyDropByPowerUp(SquarePosition position, Action nearEnd, Action onComplete) {
            if(ContainerManager.Instance.HasContainerAt(position)) {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                Guid containerGuid = Guid.Empty;
                ContainerController container = ContainerManager.Instance.GetContainerController(square);
                container.AnimatePowerUpDestroy(() => {
                    nearEnd();
                }, () => {
                    ContainerManager.Instance.DestroyContainerOf(containerGuid);
                    onComplete();
                });
                containerGuid = ContainerManager.Instance.RemoveContainerAt(square);
                TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy);
            } else {
                nearEnd();
                onComplete();
            }
        }

        /// <summary>
        /// Mirrors DestroyDropByPowerUp, but plays the rainbow animation.
        /// </summary>
        public void DestroyDropByRainbow(SquarePosition position, Action nearEnd, Action onComplete) {
            if(ContainerManager.Instance.HasContainerAt(position)) {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                Guid containerGuid = Guid.Empty;
                ContainerController container = ContainerManager.Instance.GetContainerController(square);
                container.AnimateRainbowDestroy(() => {
                    nearEnd();
                }, () => {
                    ContainerManager.Instance.DestroyContainerOf(containerGuid);
                    onComplete();
                });
                containerGuid = ContainerManager.Instance.RemoveContainerAt(square);
                TriggerRouter.TriggerAround(position, TriggerSource.DropDestroy);
            } else {
                nearEnd();
                onComplete();
            }
        }

        /// <summary>
        /// Like DestroyDropByPowerUp, but passes the animated almond object to onStartTween and
        /// fires no triggers around the position.
        /// </summary>
        public void DestroyAlmond(SquarePosition position, Action nearEnd, Action<GameObject> onStartTween, Action onComplete) {
            if(ContainerManager.Instance.HasContainerAt(position)) {
                SquareModel square = BoardManager.Instance.GetSquare(position);
                Guid containerGuid = Guid.Empty;
                ContainerController container = ContainerManager.Instance.GetContainerController(square);
                container.AnimateAlmondDestroy(() => {
                    nearEnd();
                }, (GameObject almondObj) => {
                    onStartTween(almondObj);
                }, () => {
                    ContainerManager.Instance.DestroyContainerOf(containerGuid);
                    onComplete();
                });
                containerGuid = ContainerManager.Instance.RemoveContainerAt(square);
            } else {
                nearEnd();
                onComplete();
            }
        }

        public bool IsCookie(DropType type) {
            return
                type == DropType.CookieAnimal1 ||
                type == DropType.CookieAnimal2 ||
                type == DropType.CookieAnimal3;
        }

        /// <summary>
        /// Maps a drop type to its prefab through the static Instance. All six colours share one
        /// prefab, both firework directions share another, and unmapped types give null.
        /// </summary>
        public GameObject GetDropPrefab(DropType dropType) {
            switch(dropType) {
                case(DropType.Color1):
                case(DropType.Color2):
                case(DropType.Color3):
                case(DropType.Color4):
                case(DropType.Color5):
                case(DropType.Color6): return Instance.dropColorPrefab;
                case(DropType.CookieAnimal1):
                case(DropType.CookieAnimal2):
                case(DropType.CookieAnimal3): return Instance.cookieAnimalPrefab;
                case(DropType.Bomb): return Instance.dropBombPrefab;
                case(DropType.FireworkHorizontal): return Instance.dropFireworkPrefab;
                case(DropType.FireworkVertical): return Instance.dropFireworkPrefab;
                case(DropType.Rainbow): return Instance.dropRainbowPrefab;
                case(DropType.Plane): return Instance.dropPlanePrefab;
                case(DropType.Almond): return Instance.almondPrefab;
                default: return null;
            }
        }
    }
}
