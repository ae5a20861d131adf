using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The walls between squares: they stop pieces falling, swapping and spawning through them,
    /// and break from the blasts that reach them.
    /// </summary>
    public class WallManager : MonoBehaviour
    {
        public static WallManager Instance;

        public GameObject wallPrefab;
        public Transform wallsRoot;

        /// <summary>
        /// Squared distances from a blast's centre that each stage reaches: the centre, then the
        /// bomb's first, second and third rings.
        /// </summary>
        private static readonly int[] RingReach = { 0, 2, 5, 10 };

        private List<WallModel> walls = new List<WallModel>();
        private Dictionary<WallModel, GameObject> wallObjects = new Dictionary<WallModel, GameObject>();

        /// <summary>
        /// Walls are checked only in a level that has some.
        /// </summary>
        private bool isWallCheckerInjected;

        private void Awake()
        {
            Instance = this;
        }

        public void InitLevel(LevelModel levelModel)
        {
            foreach (WallModel wallModel in levelModel.walls)
            {
                CreateWallObjectFromModel(wallModel);
            }
        }

        /// <summary>
        /// A wall on the side of the square its type names. Null when a wall already stands there
        /// (the same wall given from the square on its other side).
        /// </summary>
        public WallModel CreateWallModel(SquarePosition position, ObstacleType obstacleType)
        {
            SquarePosition neighbour = position + GetSide(obstacleType);
            if (GetWallBetween(position, neighbour) != null)
            {
                return null;
            }

            WallModel wallModel = new WallModel(position, neighbour, obstacleType, ObstacleModelFactory.Create(obstacleType, position).durability);
            walls.Add(wallModel);
            return wallModel;
        }

        public void InjectWallChecker()
        {
            isWallCheckerInjected = true;
        }

        public void CreateWallObjectFromModel(WallModel wallModel)
        {
            Vector2 position = (BoardManager.Instance.SquarePositionToRealGlobalPosition(wallModel.position) +
                                BoardManager.Instance.SquarePositionToRealGlobalPosition(wallModel.neighbour)) / 2f;
            GameObject wallObj = TrashMan.spawn(wallPrefab, position, Quaternion.identity);
            wallObj.transform.SetParent(wallsRoot);
            wallObj.transform.localScale = Vector3.one;
            // The art lies along a row; walls between columns stand up.
            if (wallModel.position.row == wallModel.neighbour.row)
            {
                wallObj.transform.Rotate(0f, 0f, 90f);
            }
            SpriteRenderer spriteRenderer = wallObj.GetComponentInChildren<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = Resources.Load<Sprite>("Match3/Obstacles/" + wallModel.type);
            }
            wallObjects.Add(wallModel, wallObj);
        }

        public bool IsWallBlockingBetween(SquarePosition a, SquarePosition b)
        {
            return isWallCheckerInjected && GetWallBetween(a, b) != null;
        }

        public void DecreaseWallBetween(SquarePosition a, SquarePosition b)
        {
            WallModel wallModel = GetWallBetween(a, b);
            if (wallModel != null)
            {
                DecreaseWall(wallModel);
            }
        }

        /// <summary>
        /// The walls on the blast's own square.
        /// </summary>
        public void TriggerBaseWallPositions(SquarePosition position)
        {
            TriggerRingWalls(position, 0);
        }

        /// <summary>
        /// The walls that the first ring reaches and the centre does not.
        /// </summary>
        public void TriggerFirstRingWallPositions(SquarePosition position)
        {
            TriggerRingWalls(position, 1);
        }

        public void TriggerSecondRingWallPositions(SquarePosition position)
        {
            TriggerRingWalls(position, 2);
        }

        public void TriggerThirdRingWallPositions(SquarePosition position)
        {
            TriggerRingWalls(position, 3);
        }

        /// <summary>
        /// Hits every wall of the board area in play once.
        /// </summary>
        public void TriggerAllWalls()
        {
            foreach (WallModel wallModel in walls.ToArray())
            {
                if (IsInPlay(wallModel))
                {
                    DecreaseWall(wallModel);
                }
            }
        }

        /// <summary>
        /// A wall is hit at the stage of the innermost ring holding one of its two squares, so a
        /// blast hits it once.
        /// </summary>
        private void TriggerRingWalls(SquarePosition center, int ring)
        {
            foreach (WallModel wallModel in walls.ToArray())
            {
                int reach = Mathf.Min(DistanceSquared(center, wallModel.position), DistanceSquared(center, wallModel.neighbour));
                if (reach <= RingReach[ring] && (ring == 0 || reach > RingReach[ring - 1]) && IsInPlay(wallModel))
                {
                    DecreaseWall(wallModel);
                }
            }
        }

        /// <summary>
        /// A hit takes one off the wall's durability; at none it goes, and what it held back may
        /// fall.
        /// </summary>
        private void DecreaseWall(WallModel wallModel)
        {
            wallModel.durability--;
            GameObject wallObj;
            wallObjects.TryGetValue(wallModel, out wallObj);

            if (wallModel.durability > 0)
            {
                if (wallObj != null)
                {
                    wallObj.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f);
                }
                return;
            }

            walls.Remove(wallModel);
            if (wallObj != null)
            {
                wallObjects.Remove(wallModel);
                string trackerKey = AnimationTracker.Instance.RegisterAnimation(wallObj, "WallRemove " + wallModel.position + " " + wallModel.neighbour);
                wallObj.transform.DOScale(0f, ObstacleController.DestroyTime).OnComplete(() =>
                {
                    TrashMan.despawn(wallObj);
                    AnimationTracker.Instance.UnregisterAnimation(trackerKey);
                });
            }

            CheckGravity(wallModel.position);
            CheckGravity(wallModel.neighbour);
        }

        private void CheckGravity(SquarePosition position)
        {
            if (BoardManager.Instance.ValidatePosition(position) && BoardManager.Instance.GetSquare(position).type != SquareType.None)
            {
                GravityManager.Instance.CheckSquareGravity(position);
            }
        }

        private WallModel GetWallBetween(SquarePosition a, SquarePosition b)
        {
            return walls.Find(w => w.IsBetween(a, b));
        }

        private bool IsInPlay(WallModel wallModel)
        {
            return BoardManager.Instance.ValidatePosition(wallModel.position) || BoardManager.Instance.ValidatePosition(wallModel.neighbour);
        }

        private static int DistanceSquared(SquarePosition a, SquarePosition b)
        {
            return (a.col - b.col) * (a.col - b.col) + (a.row - b.row) * (a.row - b.row);
        }

        private static SquarePosition GetSide(ObstacleType obstacleType)
        {
            switch (obstacleType)
            {
                case ObstacleType.WallUp:
                    return SquarePosition.Up;
                case ObstacleType.WallDown:
                    return SquarePosition.Down;
                case ObstacleType.WallLeft:
                    return SquarePosition.Left;
                default:
                    return SquarePosition.Right;
            }
        }

        public void Clear()
        {
            foreach (GameObject wallObj in wallObjects.Values)
            {
                wallObj.transform.DOKill();
                TrashMan.despawn(wallObj);
            }
            wallObjects.Clear();
            walls.Clear();
            isWallCheckerInjected = false;
        }
    }
}
