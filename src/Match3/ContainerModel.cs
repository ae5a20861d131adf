/*
 * Holds the contents of one board cell: an optional drop, a list of obstacles, two flags and a
 * Guid assigned on construction. Movement and swapping are allowed only when every obstacle allows
 * them, which is true for an empty list. GetPriorObstacle picks the obstacle that ContainerView
 * lets keep animating.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Match3
{
    public class ContainerModel
    {
        public Guid guid;

        public DropModel drop;
        public List<ObstacleModel> obstacles = new List<ObstacleModel>();

        public bool stable = false;
        public bool blockSwap = false;

        public ContainerModel()
        {
            guid = Guid.NewGuid();
        }

        public bool HasDrop()
        {
            return drop != null;
        }

        public bool HasObstacle()
        {
            return obstacles.Count > 0;
        }

        public bool CanMoveObstacle()
        {
            foreach (var obstacle in obstacles)
            {
                if (!obstacle.isMovable)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsSwapable()
        {
            foreach (var obstacle in obstacles)
            {
                if(!obstacle.isSwapable)
                {
                    return false;
                }
            }
            return true;
        }

        public void AddObstacleModel(ObstacleModel obstacleModel)
        {
            obstacles.Add(obstacleModel);
        }

        /// <summary>
        /// Returns the obstacle with the highest priority. On ties it keeps the earliest, since
        /// only a strictly greater value replaces it; priorities 1, 3, 3 return the second. Returns
        /// null when the list is empty or all priorities are below 0.
        /// </summary>
        public ObstacleModel GetPriorObstacle()
        {
            var maxPriority = -1;
            ObstacleModel result = null;
            if (obstacles != null)
            {
                foreach (ObstacleModel obstacle in obstacles)
                {
                    if (obstacle.priority > maxPriority)
                    {
                        maxPriority = obstacle.priority;
                        result = obstacle;
                    }
                }
            }
            return result;
        }
    }
}
