/*
 * Refills the board from above: a spawn point or portal exit gets a coroutine that keeps creating
 * a container one square higher, which then falls in, until the square stops being an empty,
 * unlocked base square. Init must run first to collect spawn points, register portal pairs and
 * build generator visuals, and Clear tears these down again. Spawn picks the content by priority:
 * additional-drop mode, then immediate items from LimitManager, then the square's spawn pattern,
 * with a random drop from the level's drop set as the fallback. ActPortal moves a container from a
 * portal's entry square to its exit square, holding locks on both ends across the animations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

namespace Match3
{
    public class SpawnManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the most recently awoken instance is the one the rest of the game
        /// reaches.
        /// </summary>
        public static SpawnManager Instance;

        /// <summary>
        /// Taken from the level in Init; every random drop is drawn from it.
        /// </summary>
        private DropSet currentDropSet;
        /// <summary>
        /// Makes ActSpawner return early. DisableAllSpawners sets it, and Init and
        /// EnableAllSpawners clear it.
        /// </summary>
        private bool disableSpawn;
        /// <summary>
        /// Reset only by Clear, not by Init. While it is set, Spawn skips patterns and immediate
        /// items and draws every drop from the drop set with this flag passed through.
        /// </summary>
        private bool additionalDropMode;
        /// <summary>
        /// Holds only squares flagged isSpawnPoint; portal exits are not in it, so
        /// EnableAllSpawners does not restart them.
        /// </summary>
        private List<SquareModel> spawnPoints = new List<SquareModel>();
        /// <summary>
        /// At most one registered spawn coroutine per position. The coroutine removes its own entry
        /// when its loop ends.
        /// </summary>
        private Dictionary<SquarePosition, Coroutine> spawnCoroutines = new Dictionary<SquarePosition, Coroutine>();

        /// <summary>
        /// Both portal maps use Add, so two portals sharing an entry or an exit square make
        /// CreatePortal throw.
        /// </summary>
        private Dictionary<SquarePosition, PortalModel> portalInDict = new Dictionary<SquarePosition, PortalModel>();
        private Dictionary<SquarePosition, PortalModel> portalOutDict = new Dictionary<SquarePosition, PortalModel>();
        /// <summary>
        /// Holds the controllers for both ends of each portal, keyed by the square each end sits
        /// on.
        /// </summary>
        private Dictionary<SquarePosition, PortalController> portalObjects = new Dictionary<SquarePosition, PortalController>();
        /// <summary>
        /// Spawn indexes this map for every generator square, so CreateGenerator must have run for
        /// each such square or that lookup throws.
        /// </summary>
        private Dictionary<SquarePosition, GeneratorController> generatorObjects = new Dictionary<SquarePosition, GeneratorController>();

        /// <summary>
        /// Seconds between successive spawns at the same position.
        /// </summary>
        public float spawnDelay = 0.175f;

        public GameObject generatorPrefab;
        public Transform generatorTransformRoot;

        public GameObject portalPrefab;
        public Transform portalTransformRoot;

        void Awake()
        {
            Instance = this;
        }

        public void Init(LevelModel levelModel)
        {
            // Re-enables spawning for the new level; additionalDropMode keeps whatever value Clear
            // left it.
            disableSpawn = false;
            currentDropSet = levelModel.dropSet;

            spawnPoints.Clear();
            foreach (var item in levelModel.squares.Values)
            {
                if (item.isSpawnPoint)
                {
                    spawnPoints.Add(item);
                }
            }

            // These maps are emptied here without destroying their objects; Clear is the method
            // that destroys portal and generator objects.
            portalInDict.Clear();
            portalOutDict.Clear();
            portalObjects.Clear();
            generatorObjects.Clear();
            foreach (PortalModel portalModel in levelModel.portals)
            {
                CreatePortal(portalModel);
            }

            // Only spawn points whose pattern is marked isGenerator get a generator visual.
            foreach (var item in spawnPoints)
            {
                if (item.spawnPattern != null)
                {
                    if (item.spawnPattern.isGenerator)
                    {
                        CreateGenerator(item);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns one prefab instance at each end of the portal and gives both controllers the same
        /// model plus the square that end represents.
        /// </summary>
        public void CreatePortal(PortalModel portalModel)
        {
            portalInDict.Add(portalModel.inPosition, portalModel);
            portalOutDict.Add(portalModel.outPosition, portalModel);

            var inObj = TrashMan.spawn(portalPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(portalModel.inPosition), Quaternion.identity);
            // After parenting, local rotation and scale are reset so the instance takes the root's
            // orientation and scale, while its world position stays at the square.
            inObj.transform.SetParent(portalTransformRoot);
            inObj.transform.localRotation = Quaternion.identity;
            inObj.transform.localScale = Vector3.one;

            var inController = inObj.GetComponent<PortalController>();
            inController.SetModel(portalModel, portalModel.inPosition);

            portalObjects.Add(portalModel.inPosition, inController);


            var outObj = TrashMan.spawn(portalPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(portalModel.outPosition), Quaternion.identity);
            outObj.transform.SetParent(portalTransformRoot);
            outObj.transform.localRotation = Quaternion.identity;
            outObj.transform.localScale = Vector3.one;

            var outController = outObj.GetComponent<PortalController>();
            outController.SetModel(portalModel, portalModel.outPosition);

            portalObjects.Add(portalModel.outPosition, outController);
        }

        /// <summary>
        /// Builds a generator visual at the square, the same way as a portal end, and hands it the
        /// square's spawn pattern.
        /// </summary>
        public void CreateGenerator(SquareModel square)
        {
            var obj = TrashMan.spawn(generatorPrefab, BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos), Quaternion.identity);
            obj.transform.SetParent(generatorTransformRoot);
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;

            var controller = obj.GetComponent<GeneratorController>();
            controller.SetPattern(square.spawnPattern);

            generatorObjects.Add(square.pos, controller);
        }

        /// <summary>
        /// Called when a position may need refilling. At a portal exit it pulls from the portal
        /// entry instead of spawning; elsewhere it starts a spawn coroutine unless one is already
        /// registered.
        /// </summary>
        public void ActSpawner(SquarePosition position)
        {
            if (!IsSpawnPoint(position))
            {
                return;
            }
            if (disableSpawn)
            {
                return;
            }

            // Portal exits are handled before the coroutine logic, so they never receive spawned
            // containers.
            if (portalOutDict.ContainsKey(position))
            {
                ActPortal(portalOutDict[position].inPosition);
                return;
            }

            // An entry whose stored coroutine is null is treated as stale and dropped, so a new
            // coroutine can be started below.
            if (spawnCoroutines.ContainsKey(position))
            {
                if (spawnCoroutines[position] == null)
                {
                    spawnCoroutines.Remove(position);
                }
            }
            if (!spawnCoroutines.ContainsKey(position))
            {
                var coroutine =  StartCoroutine(SpawnCoroutine(position));
                spawnCoroutines.Add(position, coroutine);
            }
        }

        /// <summary>
        /// The first Spawn runs immediately and later ones every spawnDelay seconds. For example,
        /// if two spawns succeed and the third fails, containers appear at 0 and 0.175 s and the
        /// check at 0.35 s ends the loop.
        /// </summary>
        IEnumerator SpawnCoroutine(SquarePosition position)
        {
            var result = Spawn(position);
            while (result)
            {
                yield return new WaitForSeconds(spawnDelay);
                result = Spawn(position);
            }

            // Removes its own registration so the next ActSpawner call can start a new coroutine
            // for this position.
            if (spawnCoroutines.ContainsKey(position))
            {
                StopCoroutine(spawnCoroutines[position]);
                spawnCoroutines.Remove(position);
            }
        }

        /// <summary>
        /// Returns true only when a container was created above the square. That requires the
        /// square to be Base, unlocked and empty, so the loop stops once gravity has filled it.
        /// </summary>
        bool Spawn(SquarePosition position)
        {
            var square = BoardManager.Instance.GetSquare(position);
            if (square.type == SquareType.Base &&
                !BoardManager.Instance.IsLocked(square.pos) &&
                square.IsEmpty())
            {
                var dropType = DropType.None;
                var obstacleType = ObstacleType.None;
                var allObstacleTypes = new List<ObstacleType>();

                if (additionalDropMode)
                {
                    dropType = currentDropSet.GetRandomDropType(additionalDropMode);
                }
                else 
                {
                    var spawnPattern = square.spawnPattern;
                    // Immediate items take priority. An obstacle is asked for only when no
                    // immediate drop came back.
                    var haveImmediateSpawn = spawnPattern != null && spawnPattern.isImmediateSpawnAvailable;
                    if (haveImmediateSpawn)
                    {
                        dropType = LimitManager.Instance.GetImmediateDropType();
                        if (dropType == DropType.None)
                        {
                            obstacleType = LimitManager.Instance.GetImmediateObstacleType();
                        }

                        if (obstacleType != ObstacleType.None)
                        {
                            allObstacleTypes.Add(obstacleType);
                        }
                    }

                    // The square's pattern, or a plain random drop when it has none, is used only
                    // when no immediate item was taken.
                    if (dropType == DropType.None &&
                        obstacleType == ObstacleType.None)
                    {
                        if (spawnPattern == null)
                        {
                            dropType = currentDropSet.GetRandomDropType(additionalDropMode);
                        }
                        else
                        {
                            // PopItem consumes the next pattern item even if the limit checks
                            // below then reject it.
                            var item = spawnPattern.PopItem();

                            // Failing a board or level limit on either part replaces only the drop
                            // with a random one. For example, if the obstacle passes and the drop
                            // fails, the obstacle is kept with a random drop; if the obstacle
                            // fails and the drop is None, a random drop spawns with no obstacle.
                            var limitRejected = false;
                            if (item.obstacleType != ObstacleType.None)
                            {
                                var obsType = item.obstacleType;
                                if (LimitManager.Instance.CheckBoardLimit(obsType) &&
                                LimitManager.Instance.CheckLevelLimit(obsType))
                                {
                                    allObstacleTypes.Add(obsType);
                                }
                                else
                                {
                                    limitRejected = true;
                                }
                            }

                            // RandomColor is drawn from the drop set without any limit check.
                            if (item.dropType == DropType.RandomColor)
                            {
                                dropType = currentDropSet.GetRandomDropType(additionalDropMode);
                            }
                            else if (item.dropType != DropType.None)
                            {
                                var dType = item.dropType;
                                if (LimitManager.Instance.CheckBoardLimit(dType) &&
                                LimitManager.Instance.CheckLevelLimit(dType))
                                {
                                    dropType = dType;
                                }
                                else
                                {
                                    limitRejected = true;
                                }
                            }

                            if (limitRejected)
                            {
                                dropType = currentDropSet.GetRandomDropType(additionalDropMode);
                            }
                        }
                    }
                }

                // On a generator square the generator visual also plays a spawn animation with the
                // same content.
                if (square.spawnPattern != null &&
                    square.spawnPattern.isGenerator)
                {
                    CreateContainerForSpawn(square.pos, true, dropType, allObstacleTypes);
                    generatorObjects[square.pos].AnimateSpawn(dropType, allObstacleTypes);
                }
                else
                {
                    CreateContainerForSpawn(square.pos, false, dropType, allObstacleTypes);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true only once the transfer has started. A wall below the entry or above the
        /// exit stops it. If the entry content cannot move or the entry is locked, gravity at the
        /// entry is rechecked instead. An occupied or locked exit returns false with nothing
        /// changed.
        /// </summary>
        public bool ActPortal (SquarePosition portalInPosition)
        {
            // Throws if the position is not a registered portal entry.
            var portalModel = portalInDict[portalInPosition];

            if (WallManager.Instance.IsWallBlockingBetween(portalModel.inPosition, portalModel.inPosition + SquarePosition.Down))
            {
                return false;
            }

            if (WallManager.Instance.IsWallBlockingBetween(portalModel.outPosition, portalModel.outPosition + SquarePosition.Up))
            {
                return false;
            }

            var inSquare = BoardManager.Instance.GetSquare(portalModel.inPosition);
            if (inSquare.CanMove() && !BoardManager.Instance.IsLocked(portalModel.inPosition))
            {
                var outSquare = BoardManager.Instance.GetSquare(portalModel.outPosition);
                if (outSquare.IsEmpty() && !BoardManager.Instance.IsLocked(portalModel.outPosition))
                {
                    // Both ends stay locked during the animations. The entry is released when the
                    // in-animation calls back, and the exit is released in compAction after the
                    // out-animation.
                    BoardManager.Instance.LockSquare(portalModel.inPosition, "PortalAct " + portalModel);
                    BoardManager.Instance.LockSquare(portalModel.outPosition, "PortalAct " + portalModel);

                    var containerController = ContainerManager.Instance.GetContainerController(inSquare);
                    var containerIn = inSquare.container;
                    
                    portalObjects[portalModel.inPosition].PlayInAction();
                    portalObjects[portalModel.outPosition].PlayOutAction();
                    
                    // Assigned in the first callback and read in the second, so it must run before
                    // the second one.
                    var removedContainerId = new System.Guid();
                    
                    containerController.AnimatePortalIn(portalModel.inPosition, () =>
                    {                        
                        BoardManager.Instance.UnlockSquare(portalModel.inPosition, "PortalAct " + portalModel);

                        // The entry container's contents are copied to the exit before it is
                        // removed, so containerIn is still readable. Gravity at the entry then
                        // lets pieces above fall into the emptied square.
                        CreateContainerForPortalOut(portalModel.outPosition, containerIn);
                        removedContainerId = ContainerManager.Instance.RemoveContainerAt(inSquare);
                        GravityManager.Instance.CheckSquareGravity(portalModel.inPosition);

                        Action compAction = () =>
                        {
                            BoardManager.Instance.UnlockSquare(portalModel.outPosition, "PortalAct " + portalModel);

                            // A match is checked at the exit only if nothing moves there under
                            // gravity.
                            if (!GravityManager.Instance.CheckSquareGravity(portalModel.outPosition))
                            {
                                MatchManager.Instance.CheckLocalMatch(portalModel.outPosition);
                            }
                        };

                        var containerControllerOut = ContainerManager.Instance.GetContainerController(outSquare);
                        // If the exit has no container controller, the move finishes at once
                        // without an out-animation.
                        if (containerControllerOut != null)
                        {
                            containerControllerOut.AnimatePortalOut(portalModel.outPosition, () => { }, () =>
                            {
                                compAction();
                            });
                        }
                        else
                        {
                            compAction();
                        }
                    }, () =>
                    {
                        // The removed entry container is destroyed only after the in-animation's
                        // final callback.
                        ContainerManager.Instance.DestroyContainerOf(removedContainerId);
                    });

                    return true;
                }
            }
            else
            {
                GravityManager.Instance.CheckSquareGravity(portalModel.inPosition);
            }

            return false;
        }

        /// <summary>
        /// Builds the obstacles and drop one square above the target, animates the container there,
        /// and then lets gravity drop it into the target square.
        /// </summary>
        void CreateContainerForSpawn (SquarePosition position, bool isGenerator, DropType dropType, List<ObstacleType> obstacleTypes)
        {
            var containerPosition = position + SquarePosition.Up;            
            
            var haveGeneratorObstacle = false;
            foreach (var item in obstacleTypes)
            {
                ObstacleManager.Instance.CreateObstacleModel(BoardManager.Instance.GetSquare(containerPosition), item);
                // The generator-style spawn animation is chosen if any obstacle is a generator
                // type or the drop is a power-up.
                haveGeneratorObstacle = haveGeneratorObstacle || ObstacleManager.Instance.IsGeneratorType(item);
            }            
            // Obstacle objects are built only after all their models exist on the square.
            ObstacleManager.Instance.CreateObstacleObjectsFromModel(containerPosition);

            if (dropType != DropType.None)
            {
                DropManager.Instance.CreateDrop(containerPosition, dropType, false);
            }

            haveGeneratorObstacle = haveGeneratorObstacle || PowerUpManager.Instance.IsPowerUp(dropType);
            var containerSquare = BoardManager.Instance.GetSquare(containerPosition);
            ContainerManager.Instance.GetContainerController(containerSquare).AnimateSpawn(isGenerator, haveGeneratorObstacle);

            GravityManager.Instance.CheckSquareGravity(containerPosition);
        }

        /// <summary>
        /// Copies only non-static obstacles and the drop to the exit, and passes each copied type
        /// to DeleteFromLevelCounter.
        /// </summary>
        void CreateContainerForPortalOut(SquarePosition position, ContainerModel containerModel)
        {
            if (containerModel.HasObstacle())
            {
                foreach (var item in containerModel.obstacles)
                {
                    if (!item.isStatic)
                    {
                        ObstacleManager.Instance.CreateObstacleModel(BoardManager.Instance.GetSquare(position), item.type);
                        LimitManager.Instance.DeleteFromLevelCounter(item.type);
                    }
                }                
                ObstacleManager.Instance.CreateObstacleObjectsFromModel(position);
            }

            if (containerModel.HasDrop())
            {
                DropManager.Instance.CreateDrop(position, containerModel.drop.type, false);
                LimitManager.Instance.DeleteFromLevelCounter(containerModel.drop.type);
            }

            // The exit is only marked unstable here; ActPortal's completion action decides whether
            // gravity or a match check follows.
            GravityManager.Instance.SetUnstable(position);
        }

        /// <summary>
        /// There is no method here to turn it back off; only Clear resets it.
        /// </summary>
        public void SetAdditionalDropMode ()
        {
            additionalDropMode = true;
        }

        /// <summary>
        /// StopAllCoroutines stops every coroutine on this behaviour, not only the ones recorded in
        /// spawnCoroutines.
        /// </summary>
        public void DisableAllSpawners ()
        {
            disableSpawn = true;
            StopAllCoroutines();
            spawnCoroutines.Clear();
        }

        /// <summary>
        /// Restarts only the squares in spawnPoints. ActSpawner still skips any that have a wall
        /// above them.
        /// </summary>
        public void EnableAllSpawners()
        {
            disableSpawn = false;

            foreach (var item in spawnPoints)
            {
                ActSpawner(item.pos);
            }
        }

        /// <summary>
        /// A spawn point counts only with no wall above it. A portal exit counts only with no wall
        /// above it and movable content at its entry.
        /// </summary>
        public bool IsSpawnPoint (SquarePosition pos)
        {
            var square = BoardManager.Instance.GetSquare(pos);
            if (square.isSpawnPoint)
            {
                return !WallManager.Instance.IsWallBlockingBetween(pos, pos + SquarePosition.Up);
            }
            else if (IsPortalOutPoint(pos) && !WallManager.Instance.IsWallBlockingBetween(pos, pos + SquarePosition.Up))
            {
                var portalSquare = BoardManager.Instance.GetSquare(portalOutDict[pos].inPosition);
                return portalSquare.CanMove();
            }

            return false;
        }

        public bool IsPortalInPoint (SquarePosition pos)
        {
            return portalInDict.ContainsKey(pos);
        }

        public bool IsPortalOutPoint(SquarePosition pos)
        {
            return portalOutDict.ContainsKey(pos);
        }

        /// <summary>
        /// Throws if the position is not a registered portal exit.
        /// </summary>
        public SquarePosition GetPortalInPointOf (SquarePosition pos)
        {
            return portalOutDict[pos].inPosition;
        }

        /// <summary>
        /// Stops spawning and destroys portal and generator objects, but spawnPoints, disableSpawn
        /// and currentDropSet stay until the next Init.
        /// </summary>
        public void Clear ()
        {
            additionalDropMode = false;
            
            StopAllCoroutines();
            spawnCoroutines.Clear();

            portalInDict.Clear();
            portalOutDict.Clear();

            foreach (var item in portalObjects.Values)
            {
                Destroy(item.gameObject);
            }
            portalObjects.Clear();

            foreach (var item in generatorObjects.Values)
            {
                Destroy(item.gameObject);
            }
            generatorObjects.Clear();
        }
    }
}
