using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Match3
{
    /// <summary>
    /// The level's moves and its spawn limits: how many of each limited drop and obstacle are on the
    /// board and have appeared in the level, and the pieces queued to come back at once.
    /// </summary>
    public class LimitManager : MonoBehaviour
    {
        public static LimitManager Instance;

        /// <summary>
        /// Reason id of the spends made by the first move: the pre-level boosters (item id the
        /// booster), as the hammers use, and the life (item id the level).
        /// </summary>
        private const int BoosterReasonId = 100014;
        private const int LifeReasonId = 100019;

        [Inject]
        private LifeManager lifeManager;

        public MoveLimitView moveLimitView;

        private int moveLimit;
        private int usedMoves;
        private bool anyMoveUsed;
        private LimitModel limitModel = new LimitModel();
        private List<DropType> immediateDrops = new List<DropType>();
        private List<ObstacleType> immediateObstacles = new List<ObstacleType>();
        private bool boardAreaCheck;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Starts the level's count: all moves left and no piece counted. Types whose limits are all
        /// zero are not limited.
        /// </summary>
        public void CreateLimitModel(int moveLimit, LimitData limitData)
        {
            this.moveLimit = moveLimit;
            usedMoves = 0;
            anyMoveUsed = false;
            limitModel = new LimitModel();
            immediateDrops.Clear();
            immediateObstacles.Clear();

            if (limitData != null)
            {
                foreach (DropLimitItemData item in limitData.dropLimits)
                {
                    if (!item.IsDefault())
                    {
                        limitModel.dropLimits[item.dropType] = new LimitItem { boardLimit = item.boardLimit, levelLimit = item.levelLimit, immediateProbability = item.immediateProbability };
                    }
                }

                foreach (ObstacleLimitItemData item in limitData.obstacleLimits)
                {
                    if (!item.IsDefault())
                    {
                        limitModel.obstacleLimits[item.obstacleType] = new LimitItem { boardLimit = item.boardLimit, levelLimit = item.levelLimit, immediateProbability = item.immediateProbability };
                    }
                }
            }

            moveLimitView.UpdateMoveLimitView();
        }

        #region Counters

        /// <summary>
        /// A piece came onto the board: it counts on the board and in the level.
        /// </summary>
        public void AddToCounter(SquareModel square, DropType dropType)
        {
            Increase(limitModel.dropBoardCounts, dropType);
            Increase(limitModel.dropLevelCounts, dropType);
        }

        public void AddToCounter(SquareModel square, ObstacleType obstacleType)
        {
            Increase(limitModel.obstacleBoardCounts, obstacleType);
            Increase(limitModel.obstacleLevelCounts, obstacleType);
            Increase(AreaCounts(square.pos.boardIndex), obstacleType);
        }

        /// <summary>
        /// A piece left the board. A limited type with an immediate probability is queued, by that
        /// chance in a hundred, to come back at the next immediate spawn.
        /// </summary>
        public void DeleteFromCounter(DropType dropType)
        {
            Decrease(limitModel.dropBoardCounts, dropType);

            LimitItem limit;
            if (limitModel.dropLimits.TryGetValue(dropType, out limit) && Random.Range(0, 100) < limit.immediateProbability)
            {
                immediateDrops.Add(dropType);
            }
        }

        public void DeleteFromCounter(ObstacleType obstacleType)
        {
            Decrease(limitModel.obstacleBoardCounts, obstacleType);
            Decrease(AreaCounts(BoardManager.Instance.activeBoardAreaIndex), obstacleType);
            boardAreaCheck = true;

            LimitItem limit;
            if (limitModel.obstacleLimits.TryGetValue(obstacleType, out limit) && Random.Range(0, 100) < limit.immediateProbability)
            {
                immediateObstacles.Add(obstacleType);
            }
        }

        /// <summary>
        /// Takes back a level count for a piece that was only made again, not new to the level.
        /// </summary>
        public void DeleteFromLevelCounter(DropType dropType)
        {
            Decrease(limitModel.dropLevelCounts, dropType);
        }

        public void DeleteFromLevelCounter(ObstacleType obstacleType)
        {
            Decrease(limitModel.obstacleLevelCounts, obstacleType);
        }

        /// <summary>
        /// True while fewer than the board limit are on the board; a limit of zero is no limit.
        /// </summary>
        public bool CheckBoardLimit(DropType dropType)
        {
            return UnderLimit(limitModel.dropLimits, limitModel.dropBoardCounts, dropType, limit => limit.boardLimit);
        }

        public bool CheckBoardLimit(ObstacleType obstacleType)
        {
            return UnderLimit(limitModel.obstacleLimits, limitModel.obstacleBoardCounts, obstacleType, limit => limit.boardLimit);
        }

        /// <summary>
        /// True while fewer than the level limit have appeared in the level; a limit of zero is no
        /// limit.
        /// </summary>
        public bool CheckLevelLimit(DropType dropType)
        {
            return UnderLimit(limitModel.dropLimits, limitModel.dropLevelCounts, dropType, limit => limit.levelLimit);
        }

        public bool CheckLevelLimit(ObstacleType obstacleType)
        {
            return UnderLimit(limitModel.obstacleLimits, limitModel.obstacleLevelCounts, obstacleType, limit => limit.levelLimit);
        }

        private static bool UnderLimit<T>(Dictionary<T, LimitItem> limits, Dictionary<T, int> counts, T type, System.Func<LimitItem, int> limitOf)
        {
            LimitItem limit;
            return !limits.TryGetValue(type, out limit) || limitOf(limit) == 0 || Count(counts, type) < limitOf(limit);
        }

        /// <summary>
        /// The first queued drop that its limits let spawn now, taken off the queue; None if there
        /// is none. Queued ones over a limit wait for room.
        /// </summary>
        public DropType GetImmediateDropType()
        {
            foreach (DropType dropType in immediateDrops)
            {
                if (CheckBoardLimit(dropType) && CheckLevelLimit(dropType))
                {
                    immediateDrops.Remove(dropType);
                    return dropType;
                }
            }

            return DropType.None;
        }

        public ObstacleType GetImmediateObstacleType()
        {
            foreach (ObstacleType obstacleType in immediateObstacles)
            {
                if (CheckBoardLimit(obstacleType) && CheckLevelLimit(obstacleType))
                {
                    immediateObstacles.Remove(obstacleType);
                    return obstacleType;
                }
            }

            return ObstacleType.None;
        }

        #endregion

        #region Moves

        public bool CanMove()
        {
            return GetRemainingMoves() > 0;
        }

        /// <summary>
        /// Uses one move. Using the last one tells StateManager that the moves are over; it decides
        /// the end once the board has settled.
        /// </summary>
        public void TriggerMove()
        {
            if (!CanMove())
            {
                return;
            }

            MakeFirstMoveActions();

            usedMoves++;
            moveLimitView.UpdateMoveLimitView();

            if (!CanMove())
            {
                StateManager.Instance.OnOutOfMoves();
            }
        }

        public int GetRemainingMoves()
        {
            return moveLimit - usedMoves;
        }

        public bool AnyMoveUsed()
        {
            return anyMoveUsed;
        }

        /// <summary>
        /// Once per level, at the first move or hammer: the level now costs its life and the
        /// boosters chosen before it, so leaving before this costs nothing.
        /// </summary>
        public void MakeFirstMoveActions()
        {
            if (anyMoveUsed)
            {
                return;
            }

            anyMoveUsed = true;
            lifeManager.SpendLife(1, LifeReasonId, LevelManager.Instance.levelToLoad);
            BoosterManager.Instance.SpendBoosters(BoosterReasonId);
        }

        #endregion

        public void Clear()
        {
            moveLimit = 0;
            usedMoves = 0;
            anyMoveUsed = false;
            limitModel = new LimitModel();
            immediateDrops.Clear();
            immediateObstacles.Clear();
        }

        /// <summary>
        /// The obstacles in a board area, the one in play being where pieces leave the board.
        /// </summary>
        private Dictionary<ObstacleType, int> AreaCounts(int boardIndex)
        {
            if (!limitModel.obstacleBoardAreaCounts.ContainsKey(boardIndex))
            {
                limitModel.obstacleBoardAreaCounts.Add(boardIndex, new Dictionary<ObstacleType, int>());
            }

            return limitModel.obstacleBoardAreaCounts[boardIndex];
        }

        /// <summary>
        /// A level of several board areas goes on to the next area once the one in play holds no
        /// obstacle left that is a target; checked at the end of the frame, when a layer taken off
        /// has been replaced by the next and the target counted.
        /// </summary>
        private void LateUpdate()
        {
            if (boardAreaCheck && LevelManager.Instance.currentLevel != null && BoardManager.Instance.IsMultipleBoard()
                && !AreaCounts(BoardManager.Instance.activeBoardAreaIndex).Any(count => count.Value > 0 && ObstacleManager.Instance.IsTarget(count.Key)))
            {
                BoardManager.Instance.NextBoardArea();
            }

            boardAreaCheck = false;
        }

        private static int Count<T>(Dictionary<T, int> counts, T type)
        {
            int count;
            return counts.TryGetValue(type, out count) ? count : 0;
        }

        private static void Increase<T>(Dictionary<T, int> counts, T type)
        {
            counts[type] = Count(counts, type) + 1;
        }

        private static void Decrease<T>(Dictionary<T, int> counts, T type)
        {
            counts[type] = Mathf.Max(0, Count(counts, type) - 1);
        }
    }
}
