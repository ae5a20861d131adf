/*
 * Drives a board generator. SetPattern passes the spawn pattern to the view, and AnimateSpawn
 * plays the generator's action clip and asks the view to animate one spawned item. The drop type
 * is checked first. The obstacles are searched only when the drop is not a generator type, and
 * then only the first matching obstacle is animated.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GeneratorController : MonoBehaviour
    {
        public GeneratorView generatorView;
        public Animator animator;

        private SpawnPatternModel spawnPattern;

        public void SetPattern(SpawnPatternModel spawnPattern)
        {
            this.spawnPattern = spawnPattern;

            generatorView.SetPattern(spawnPattern);
        }

        public void AnimateSpawn(DropType selectedDrop, List<ObstacleType> selectedObstacles)
        {
            if (IsGeneratorType(selectedDrop))
            {
                animator.Play("Generator_Action", -1, 0);
                // Update(0) applies the restarted state in this frame instead of the next.
                animator.Update(0);

                generatorView.AnimateSpawn(selectedDrop);
            }
            else
            {
                foreach(var obstacleType in selectedObstacles)
                {
                    if(IsGeneratorType(obstacleType))
                    {
                        animator.Play("Generator_Action", -1, 0);
                        animator.Update(0);

                        generatorView.AnimateSpawn(obstacleType);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Must list the same drop types that GeneratorView.SetPattern gathers, because the view's
        /// AnimateSpawn looks up a thumbnail made there for that type.
        /// </summary>
        public bool IsGeneratorType(DropType dropType)
        {
            switch(dropType)
            {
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
    }
}
