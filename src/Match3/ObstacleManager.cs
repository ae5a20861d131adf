using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The obstacles that lie in the squares' containers (boxes, chains, honey, coconuts...): makes
    /// their models and objects, tells which layer of a square is hit first, and takes a layer off
    /// on a hit, removing the obstacle when its last layer goes.
    /// </summary>
    public class ObstacleManager : MonoBehaviour
    {
        public static ObstacleManager Instance;

        public GameObject obstaclePrefab;

        /// <summary>
        /// Ice already breaking: it stays in GnomeManager until its destroy animation ends, but is
        /// no longer hit.
        /// </summary>
        private HashSet<ObstacleModel> breakingIce = new HashSet<ObstacleModel>();

        /// <summary>
        /// Obstacles playing their destroy animation, out of their container.
        /// </summary>
        private List<ObstacleController> destroyingObstacles = new List<ObstacleController>();

        private void Awake()
        {
            Instance = this;
        }

        public void InitLevel(LevelModel levelModel)
        {
            foreach (SquareModel squareModel in levelModel.squares.Values)
            {
                CreateObstacleObjectsFromModel(squareModel.pos);
            }
        }

        /// <summary>
        /// Puts the obstacle in the square's container, making an empty container when there is
        /// none.
        /// </summary>
        public void CreateObstacleModel(SquareModel square, ObstacleType obstacleType)
        {
            if (obstacleType == ObstacleType.None) return;
            if (square.IsEmpty()) ContainerManager.Instance.CreateContainerModel(square);
            square.container.AddObstacleModel(ObstacleModelFactory.Create(obstacleType, square.pos));
            LimitManager.Instance.AddToCounter(square, obstacleType);
        }

        /// <summary>
        /// Makes an object for each obstacle of the square's container that has none yet, in the
        /// container's content.
        /// </summary>
        public void CreateObstacleObjectsFromModel(SquarePosition position)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            if (square == null || !square.HasObstacle()) return;
            ContainerManager.Instance.CreateContainerObjFromModel(square);
            ContainerController containerController = ContainerManager.Instance.GetContainerController(square);
            foreach (ObstacleModel obstacle in square.container.obstacles)
            {
                if (containerController.obstacleControllers.ContainsKey(obstacle)) continue;
                GameObject obstacleObj = TrashMan.spawn(obstaclePrefab, containerController.contentRoot.position, Quaternion.identity);
                obstacleObj.transform.SetParent(containerController.contentRoot);
                obstacleObj.transform.localPosition = Vector3.zero;
                obstacleObj.transform.localRotation = Quaternion.identity;
                ObstacleController obstacleController = obstacleObj.GetComponent<ObstacleController>();
                obstacleController.SetModel(obstacle);
                containerController.obstacleControllers.Add(obstacle, obstacleController);
            }
            containerController.SetModel(square.container);
            UpdateContainerView(containerController);
        }

        public ObstacleModel GetPriorObstacle(SquarePosition position)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            return square != null ? GetPriorObstacle(square) : null;
        }

        /// <summary>
        /// The top layer of the square: the container's highest priority obstacle, or the ice
        /// under the drop when it is higher (ice lies lowest, so only when the container has none).
        /// </summary>
        public ObstacleModel GetPriorObstacle(SquareModel square)
        {
            ObstacleModel prior = square.IsEmpty() ? null : square.container.GetPriorObstacle();
            ObstacleModel ice = GnomeManager.Instance.GetIceObstacle(square.pos);
            if (ice != null && !breakingIce.Contains(ice) && (prior == null || ice.priority > prior.priority))
            {
                prior = ice;
            }
            return prior;
        }

        /// <summary>
        /// Hits the square's top layer. Returns true when the layer took the hit: its sources
        /// include this one, and a hammer hits anything.
        /// </summary>
        public bool DecreaseObstacleDurability(SquarePosition position, TriggerSource source)
        {
            SquareModel square = BoardManager.Instance.GetSquare(position);
            ObstacleModel obstacle = GetPriorObstacle(square);
            if (obstacle == null || !(obstacle.CheckTriggerSource(source) || source == TriggerSource.Hammer))
            {
                return false;
            }

            if (obstacle == GnomeManager.Instance.GetIceObstacle(position))
            {
                if (obstacle.durability == 1)
                {
                    breakingIce.Add(obstacle);
                    AddToTarget(obstacle.type);
                }
                return GnomeManager.Instance.DecreaseIceDurability(position, source);
            }

            ContainerController containerController = ContainerManager.Instance.GetContainerController(square);
            if (containerController != null && IsHoney(obstacle.type))
            {
                containerController.AnimateHoneyClick();
            }

            if (obstacle.durability == 1)
            {
                RemoveObstacle(square, obstacle);
            }
            else
            {
                ObstacleModel decreasedObstacle = ObstacleModelFactory.Create(obstacle.decreasedType, position);
                square.container.obstacles[square.container.obstacles.IndexOf(obstacle)] = decreasedObstacle;
                LimitManager.Instance.DeleteFromCounter(obstacle.type);
                LimitManager.Instance.AddToCounter(square, decreasedObstacle.type);

                ObstacleController obstacleController;
                if (containerController != null && containerController.obstacleControllers.TryGetValue(obstacle, out obstacleController))
                {
                    containerController.obstacleControllers.Remove(obstacle);
                    containerController.obstacleControllers.Add(decreasedObstacle, obstacleController);
                    obstacleController.AnimateDecrease(position);
                    obstacleController.SetModel(decreasedObstacle);
                    UpdateContainerView(containerController);
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the obstacle out of its container at once; the container goes too when nothing is
        /// left in it. The square stays locked while the obstacle's destroy animation plays, then
        /// what is left falls or matches.
        /// </summary>
        private void RemoveObstacle(SquareModel square, ObstacleModel obstacle)
        {
            SquarePosition position = square.pos;
            ContainerController containerController = ContainerManager.Instance.GetContainerController(square);

            square.container.obstacles.Remove(obstacle);
            LimitManager.Instance.DeleteFromCounter(obstacle.type);
            AddToTarget(obstacle.type);

            ObstacleController obstacleController = null;
            if (containerController != null && containerController.obstacleControllers.TryGetValue(obstacle, out obstacleController))
            {
                containerController.obstacleControllers.Remove(obstacle);
            }
            if (containerController != null && (obstacle.type == ObstacleType.IceCube1 || obstacle.type == ObstacleType.IceCube2))
            {
                containerController.AnimateIceCubeBreak();
            }

            Guid containerGuid = Guid.Empty;
            if (!square.container.HasDrop() && !square.container.HasObstacle())
            {
                containerGuid = ContainerManager.Instance.RemoveContainerAt(square);
            }
            else if (containerController != null)
            {
                UpdateContainerView(containerController);
            }

            if (obstacleController == null)
            {
                ContainerManager.Instance.DestroyContainerOf(containerGuid);
                GravityManager.Instance.CheckSquareGravity(position);
                return;
            }

            // The object leaves the container, so the container may go before the animation ends.
            obstacleController.transform.SetParent(BoardManager.Instance.animationsRoot);
            destroyingObstacles.Add(obstacleController);
            string lockLabel = position + " ObstacleRemove " + obstacle.type;
            BoardManager.Instance.LockSquare(position, lockLabel);
            string trackerKey = AnimationTracker.Instance.RegisterAnimation(obstacleController.gameObject, "ObstacleRemove " + position);

            obstacleController.onDestroyed = () =>
            {
                destroyingObstacles.Remove(obstacleController);
                obstacleController.Clear();
                TrashMan.despawn(obstacleController.gameObject);
                ContainerManager.Instance.DestroyContainerOf(containerGuid);
                BoardManager.Instance.UnlockSquare(position, lockLabel);
                AnimationTracker.Instance.UnregisterAnimation(trackerKey);

                if (!GravityManager.Instance.CheckSquareGravity(position))
                {
                    MatchManager.Instance.CheckLocalMatch(position);
                }
            };
            obstacleController.AnimateDestroy(position);
        }

        /// <summary>
        /// A drop's object may come after its obstacles' (DropManager updates the view then).
        /// </summary>
        private void UpdateContainerView(ContainerController containerController)
        {
            if (!containerController.containerView.model.HasDrop() || containerController.dropController != null)
            {
                containerController.containerView.UpdateView();
            }
        }

        public bool IsHoney(ObstacleType obstacleType)
        {
            return obstacleType.GetFamily() == "Honey";
        }

        /// <summary>
        /// The obstacles a generator shows when it spawns them (as GeneratorController.IsGeneratorType).
        /// </summary>
        public bool IsGeneratorType(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.Coconut1:
                case ObstacleType.Coconut2:
                case ObstacleType.Coconut3:
                case ObstacleType.IceCream1:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// An obstacle counts as a target while its family's target is a level target that still
        /// accepts more once committed amounts are counted.
        /// </summary>
        public bool IsTarget(ObstacleType obstacleType)
        {
            TargetType targetType = GetTargetType(obstacleType);
            return targetType != TargetType.None && TargetManager.Instance.IsTarget(targetType) &&
                   TargetManager.Instance.CanAddWithCommits(targetType);
        }

        private TargetType GetTargetType(ObstacleType obstacleType)
        {
            switch (obstacleType.GetFamily())
            {
                case "Box":
                    return TargetType.Box;
                case "Biscuit":
                    return TargetType.Biscuit;
                case "Candle":
                    return TargetType.Candle;
            }
            return TargetType.None;
        }

        /// <summary>
        /// A removed obstacle counts once toward its family's target.
        /// </summary>
        private void AddToTarget(ObstacleType obstacleType)
        {
            TargetType targetType = GetTargetType(obstacleType);
            if (targetType != TargetType.None)
            {
                TargetManager.Instance.AddToTarget(targetType, 1);
            }
        }

        /// <summary>
        /// The obstacles in containers go with them (ContainerManager.Clear); this ends the destroy
        /// animations still playing.
        /// </summary>
        public void Clear()
        {
            foreach (ObstacleController obstacleController in destroyingObstacles)
            {
                obstacleController.Clear();
                TrashMan.despawn(obstacleController.gameObject);
            }
            destroyingObstacles.Clear();
            breakingIce.Clear();
        }
    }
}
