/*
 * Keeps the set of board positions covered by carpet and spreads carpet onto new squares.
 * TryCreateCarpets carpets a whole group of positions when any one of them already has carpet, and
 * TryCreateCarpet carpets one position when its source has carpet. Each newly carpeted square is
 * counted in LimitManager, gets its borders redrawn and adds one to the carpet target.
 * CreateCarpetModel records a carpet without drawing borders or adding to the target, so setup can
 * record carpets before InitLevel draws the borders for all of them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3
{
    public class CarpetManager : MonoBehaviour
    { 
        public static CarpetManager Instance;

        /// <summary>
        /// A set holds each position once; Clear empties it between levels.
        /// </summary>
        private HashSet<SquarePosition> carpets = new HashSet<SquarePosition>();
        public CarpetBordersController carpetBordersController;

        private void Awake()
        {
            Instance = this;
        }

        public void InitLevel(LevelModel levelModel)
        {
            foreach (SquarePosition position in carpets)
            {
                carpetBordersController.UpdateBordersAt(position);
            }
        }

        public void CreateCarpetModel(SquareModel square, ObstacleType obstacleType)
        {
            LimitManager.Instance.AddToCounter(square, obstacleType);
            carpets.Add(square.pos);
        }

        /// <summary>
        /// For example, with positions A, B and C where only B has carpet, A and C gain carpet and
        /// B is skipped.
        /// </summary>
        public void TryCreateCarpets(List<SquarePosition> positions)
        {
            if (HasAnyCarpet(positions))
            {
                CreateCarpetsAt(positions);
            }
        }

        public void TryCreateCarpet(SquarePosition sourcePosition, SquarePosition position)
        {
            if (HasCarpet(sourcePosition))
            {
                CreateCarpetAt(position);
            }
        }

        public void CreateCarpetsAt(List<SquarePosition> positions)
        {
            foreach (SquarePosition position in positions)
            {
                CreateCarpetAt(position);
            }
        }

        /// <summary>
        /// Does nothing when the position already has carpet, is off the board, has no square, or
        /// its square holds an obstacle.
        /// </summary>
        public void CreateCarpetAt(SquarePosition position)
        {
            if (!HasCarpet(position))
            {
                if (BoardManager.Instance.ValidatePosition(position))
                {
                    SquareModel square = BoardManager.Instance.GetSquare(position);

                    if ((square != null) && !square.HasObstacle())
                    {
                        CreateCarpetModel(BoardManager.Instance.GetSquare(position), ObstacleType.Carpet1);
                        carpetBordersController.UpdateBordersAt(position);

                        TargetManager.Instance.AddToTarget(TargetType.Carpet, 1);
                    }
                }
            }
        }

        public bool HasAnyCarpet(List<SquarePosition> positions)
        {
            foreach (SquarePosition position in positions)
            {
                if (HasCarpet(position))
                {
                    return true;
                }
            }

            return false;
        }

        public bool HasCarpet(SquarePosition position)
        {
            return carpets.Contains(position);
        }

        /// <summary>
        /// True only for a carpeted, valid position whose square has no obstacle.
        /// </summary>
        public bool CanCarryCarpet(SquarePosition position)
        {
            if (HasCarpet(position) && BoardManager.Instance.ValidatePosition(position)
                && !BoardManager.Instance.GetSquare(position).HasObstacle())
            {
                return true;
            }

            return false;
        }

        public void Clear()
        {
            carpets.Clear();
            carpetBordersController.Clear();
        }
    }
}
