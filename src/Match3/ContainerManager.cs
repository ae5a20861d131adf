/*
 * Creates, looks up, swaps and removes the pooled view objects for square containers, keyed by the
 * guid of each container model. A view is spawned from TrashMan when a square has a model and no
 * view is registered for its guid. Removal takes two calls: RemoveContainerAt detaches the model
 * from its square, decrements LimitManager counters and parks the view in pendingRemovals, and
 * DestroyContainerOf then clears and despawns the view. The swap methods lock the squares, start
 * the view animations, exchange the models at once, and unlock only after every started animation
 * has reported back.
 */
using FluxCore;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Match3
{
    public class ContainerManager : MonoBehaviour
    {
        public static ContainerManager Instance;
        public GameObject containerPrefab;
        public Transform containersRoot;

        /// <summary>
        /// Views currently on the board, keyed by container guid.
        /// </summary>
        private Dictionary<Guid, ContainerController> containers = new Dictionary<Guid, ContainerController>();
        /// <summary>
        /// Views detached by RemoveContainerAt that are waiting for DestroyContainerOf.
        /// </summary>
        private Dictionary<Guid, ContainerController> pendingRemovals = new Dictionary<Guid, ContainerController>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The model is created only for an empty square, and a view is spawned only if that
        /// model's guid has none, so repeated calls spawn nothing extra.
        /// </summary>
        public void CreateContainer(SquareModel square)
        {
            CreateContainerModel(square);
            CreateContainerObjFromModel(square);
        }

        public void CreateContainerModel(SquareModel square)
        {
            if (square.IsEmpty())
            {
                square.container = new ContainerModel();
            }
        }

        public void CreateContainerObjFromModel(SquareModel square)
        {
            if (!square.IsEmpty())
            {
                if (!containers.ContainsKey(square.container.guid))
                { 
                    Vector2 position = BoardManager.Instance.SquarePositionToRealGlobalPosition(square.pos);
                    GameObject containerObj = TrashMan.spawn(containerPrefab, position, Quaternion.identity);
                    
                    containerObj.transform.SetParent(containersRoot);
                    
                    containerObj.name = "Container " + square.container.guid.ToString();
                    ContainerController containerController = containerObj.GetComponent<ContainerController>();
                    ContainerView containerView = containerObj.GetComponent<ContainerView>();
                    containerView.SetModel(square.container, containerController);
                    containerController.containerView = containerView;

                    containers.Add(square.container.guid, containerObj.GetComponent<ContainerController>());
                }
            }
        }

        /// <summary>
        /// Uses the indexer, so a container with no registered view throws KeyNotFoundException;
        /// GetContainerController returns null instead.
        /// </summary>
        public GameObject GetContainerObject(SquareModel square)
        {
            return containers[square.container.guid].gameObject;
        }

        public GameObject GetContainerContentRoot(SquareModel square)
        {
            return containers[square.container.guid].contentRoot.gameObject;
        }

        public ContainerController GetContainerController(SquarePosition position)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);

            if (square != null && !square.IsEmpty())
            {
                return GetContainerController(square);
            }

            return null;
        }

        public ContainerController GetContainerController(SquareModel square)
        {
            if (!square.IsEmpty())
            {
                if (containers.ContainsKey(square.container.guid))
                {
                    return containers[square.container.guid];
                }
            }

            return null;
        }

        public bool HasContainerAt(SquarePosition position)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);

            if (square != null && !square.IsEmpty())
            {
                return containers.ContainsKey(square.container.guid);
            }

            return false;
        }

        /// <summary>
        /// Does nothing for an unknown guid, including Guid.Empty from RemoveContainerAt on an
        /// empty square, so DestroyContainerOf(RemoveContainerAt(square)) also works on empty
        /// squares. The drop view and every obstacle view are cleared and despawned before the
        /// container view goes back to the pool.
        /// </summary>
        public void DestroyContainerOf(Guid guid)
        {
            if (pendingRemovals.ContainsKey(guid))
            {
                ContainerController containerController = pendingRemovals[guid];

                if (containerController.dropController != null)
                {
                    containerController.dropController.Clear();
                    TrashMan.despawn(containerController.dropController.gameObject);
                    containerController.dropController = null;
                }

                foreach (ObstacleController obstacleController in containerController.obstacleControllers.Values)
                {
                    obstacleController.Clear();
                    TrashMan.despawn(obstacleController.gameObject);
                }

                containerController.obstacleControllers.Clear();

                containerController.Clear();
                // Dropping the model reference keeps the pooled object from holding the old
                // container when it is spawned again.
                containerController.containerModel = null;
                TrashMan.despawn(pendingRemovals[guid].gameObject);
                pendingRemovals.Remove(guid);
            }
        }

        /// <summary>
        /// Counters are decremented for the drop and for each obstacle even when the model had no
        /// registered view. An empty or null square yields Guid.Empty.
        /// </summary>
        public Guid RemoveContainerAt(SquareModel square)
        {
            if (square != null && !square.IsEmpty())
            {
                Guid guid = square.container.guid;

                if (containers.ContainsKey(square.container.guid))
                { 
                    pendingRemovals.Add(guid, containers[guid]);
                    containers.Remove(guid);
                }

                if (square.HasDrop())
                {
                    LimitManager.Instance.DeleteFromCounter(square.container.drop.type);
                }
                
                if (square.HasObstacle())
                {
                    foreach (ObstacleModel obstacle in square.container.obstacles)
                    {
                        LimitManager.Instance.DeleteFromCounter(obstacle.type);
                    }
                }

                square.container = null;
                return guid;
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// targetCount counts the occupied squares, and each started animation adds one to
        /// completeCount. The squares unlock and onComplete runs when the two counts match: after
        /// the second callback when both squares are occupied, and after the first when only from
        /// is occupied.
        /// </summary>
        public void Swap(SquarePosition from, SquarePosition to, Action onComplete)
        {
            SquareModel one = BoardManager.Instance.GetSquare(from);
            SquareModel two = BoardManager.Instance.GetSquare(to);
            // The lock name is the position followed by "Swap"; the unlock calls must build the
            // same string.
            BoardManager.Instance.LockSquare(from, from + "Swap");
            BoardManager.Instance.LockSquare(to, to + "Swap");

            if (!two.IsEmpty())
            {
                GetContainerController(one).AnimateSwapParticles(from, to);
            }
            else
            {
                GetContainerController(one).AnimateSingleSwapParticle(from, to);
            }

            int completeCount = 0;
            int targetCount = 0;

            if (!one.IsEmpty())
            {
                targetCount += 1;
            }

            if (!two.IsEmpty())
            {
                targetCount += 1;
            }

            if (HasContainerAt(from))
            {
                GetContainerController(one).AnimatePrimarySwap(from, to, () =>
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        BoardManager.Instance.UnlockSquare(from, from + "Swap");
                        BoardManager.Instance.UnlockSquare(to, to + "Swap");
                        onComplete();
                    }
                });
            }

            if (HasContainerAt(to))
            {
                GetContainerController(two).AnimateSecondarySwap(to, from, () =>
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        BoardManager.Instance.UnlockSquare(from, from + "Swap");
                        BoardManager.Instance.UnlockSquare(to, to + "Swap");
                        onComplete();
                    }
                });
            }

            // The models are exchanged right after the animations start and before they finish.
            // The container checks above read the squares before this exchange, so it must stay
            // last.
            ContainerModel tempContainer = one.container;
            one.container = two.container;
            two.container = tempContainer;
        }

        /// <summary>
        /// Reverses a swap. The view on from plays the secondary move and the view on to plays the
        /// primary move, with no particles and with its own "UndoSwap" lock names. Completion is
        /// counted as in Swap.
        /// </summary>
        public void UndoSwap(SquarePosition from, SquarePosition to, Action onComplete)
        {
            SquareModel one = BoardManager.Instance.GetSquare(from);
            SquareModel two = BoardManager.Instance.GetSquare(to);
            BoardManager.Instance.LockSquare(from, from + "UndoSwap");
            BoardManager.Instance.LockSquare(to, to + "UndoSwap");

            int completeCount = 0;
            int targetCount = 0;

            if (!one.IsEmpty())
            {
                targetCount += 1;
            }

            if (!two.IsEmpty())
            {
                targetCount += 1;
            }

            if (HasContainerAt(from))
            {
                GetContainerController(one).AnimateSecondarySwap(from, to, () =>
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        BoardManager.Instance.UnlockSquare(from, from + "UndoSwap");
                        BoardManager.Instance.UnlockSquare(to, to + "UndoSwap");
                        onComplete();
                    }
                });
            }

            if (HasContainerAt(to))
            {
                GetContainerController(two).AnimatePrimarySwap(to, from, () =>
                {
                    completeCount++;

                    if (completeCount == targetCount)
                    {
                        BoardManager.Instance.UnlockSquare(from, from + "UndoSwap");
                        BoardManager.Instance.UnlockSquare(to, to + "UndoSwap");
                        onComplete();
                    }
                });
            }

            ContainerModel tempContainer = one.container;
            one.container = two.container;
            two.container = tempContainer;
        }

        /// <summary>
        /// Moves only the view on from toward to and does not exchange the models. onComplete runs
        /// when that single animation finishes.
        /// </summary>
        public void SwapCombo(SquarePosition from, SquarePosition to, Action onComplete)
        {
            SquareModel one = BoardManager.Instance.GetSquare(from);
            SquareModel two = BoardManager.Instance.GetSquare(to);
            BoardManager.Instance.LockSquare(from, from + "Swap");
            BoardManager.Instance.LockSquare(to, to + "Swap");
            GetContainerController(one).AnimateSingleSwapParticle(from, to);

            GetContainerController(one).AnimatePrimarySwap(from, to, () =>
            {
                BoardManager.Instance.UnlockSquare(from, from + "Swap");
                BoardManager.Instance.UnlockSquare(to, to + "Swap");
                onComplete();
            });
        }

        /// <summary>
        /// Locks only the from square while its view plays the refused move toward to.
        /// </summary>
        public void SwapUnavailable(SquarePosition from, SquarePosition to, Action onComplete)
        {
            SquareModel one = BoardManager.Instance.GetSquare(from);
            BoardManager.Instance.LockSquare(from, from + "SwapUnavailable");

            GetContainerController(one).AnimateSwapUnavailable(from, to, () =>
            {
                BoardManager.Instance.UnlockSquare(from, from + "SwapUnavailable");
                onComplete();
            });
        }

        /// <summary>
        /// Removes the container of every square in the current level through the two-step path. It
        /// then destroys any object still under containersRoot with Destroy, not the pool, and
        /// empties both maps.
        /// </summary>
        public void Clear()
        {
            LevelModel levelModel = LevelManager.Instance.currentLevel;

            if (levelModel != null)
            {
                foreach (SquareModel square in levelModel.squares.Values)
                {
                    DestroyContainerOf(RemoveContainerAt(square));
                }
            }

            foreach (Transform child in containersRoot)
            {
                Destroy(child.gameObject);
            }

            containers.Clear();
            pendingRemovals.Clear();
        }
    }
}
