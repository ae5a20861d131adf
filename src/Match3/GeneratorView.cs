/*
 * Shows thumbnails of the power-up drops and obstacles a spawn pattern can produce, and animates
 * one of them being spawned. SetPattern collects the distinct generator types in the pattern,
 * chooses the one-, two- or three-slot layout by their count, and instantiates one thumbnail per
 * type into successive slots, remembering each in a dictionary. AnimateSpawn then looks up that
 * thumbnail, hides it and plays a falling copy from the TrashMan pool at its position. When that
 * animation completes, the copy goes back to the pool and the thumbnail reappears with its born
 * animation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class GeneratorView : MonoBehaviour
    {
        /// <summary>
        /// One thumbnail per drop or obstacle type, filled by SetPattern and read by the
        /// AnimateSpawn overloads.
        /// </summary>
        private Dictionary<DropType, GameObject> dropThumbnails = new Dictionary<DropType, GameObject>();
        private Dictionary<ObstacleType, GameObject> obstacleThumbnails = new Dictionary<ObstacleType, GameObject>();

        /// <summary>
        /// Slot transforms for layouts of one, two and three thumbnails. Each list needs at least
        /// as many entries as items placed into it.
        /// </summary>
        public List<Transform> oneItemLayoutPlaceholders;
        public List<Transform> twoItemLayoutPlaceholders;
        public List<Transform> threeItemLayoutPlaceholders;

        /// <summary>
        /// Prefabs used both for the static thumbnails and for the pooled falling copies.
        /// </summary>
        public GameObject bomb;
        public GameObject fireworkV;
        public GameObject fireworkH;
        public GameObject plane;
        public GameObject rainbow;
        public GameObject icecream1;
        public GameObject coconut1;
        public GameObject coconut2;
        public GameObject coconut3;

        public Match3SoundComponent actionAudio;

        private SpawnPatternModel spawnPattern;

        public void SetPattern(SpawnPatternModel spawnPattern)
        {
            this.spawnPattern = spawnPattern;

            // Clearing lets the Add calls below succeed when a pattern is set again, since
            // Dictionary.Add throws on a key that is already present.
            dropThumbnails.Clear();
            obstacleThumbnails.Clear();

            // Sets keep each type once, so a pattern that lists Bomb three times still makes one
            // thumbnail.
            HashSet<DropType> droppedDrops = new HashSet<DropType>();
            HashSet<ObstacleType> droppedObstacles = new HashSet<ObstacleType>();

            //determine drops in pattern
            foreach (var patternItem in spawnPattern.patternItems)
            {
                // Only these five drop types and the four obstacle types below get thumbnails; any
                // other value is ignored.
                switch (patternItem.dropType)
                {
                    case DropType.Bomb:
                    case DropType.FireworkHorizontal:
                    case DropType.FireworkVertical:
                    case DropType.Rainbow:
                    case DropType.Plane:
                        droppedDrops.Add(patternItem.dropType);
                        break;
                    default:
                        break;
                }

                // Obstacles are gathered independently of drops, so one pattern item can add both
                // a drop and an obstacle.
                switch (patternItem.obstacleType)
                {
                    case ObstacleType.Coconut1:
                    case ObstacleType.Coconut2:
                    case ObstacleType.Coconut3:
                    case ObstacleType.IceCream1:
                        droppedObstacles.Add(patternItem.obstacleType);
                        break;
                    default:
                        break;
                }
            }

            //First determine the count
            List<Transform> targetLayout = oneItemLayoutPlaceholders;

            // Example: a pattern with Bomb, Rainbow and Coconut1 gives 2 + 1 = 3 and so the
            // three-slot layout. A count of zero or more than three falls to the else branch,
            // which logs the error and keeps the one-slot default.
            int generatorItemCount = droppedDrops.Count + droppedObstacles.Count;

            if(generatorItemCount == 1) { targetLayout = oneItemLayoutPlaceholders; }
            else if (generatorItemCount == 2) { targetLayout = twoItemLayoutPlaceholders; }
            else if (generatorItemCount == 3) { targetLayout = threeItemLayoutPlaceholders; }
            else
            {
                Debug.LogError("GeneratorView: More than 3 items");
            }

            // The slot index is shared by both loops, so obstacles take the slots after the drops:
            // one drop and two obstacles fill slots 0, 1 and 2.
            int layoutIndex = 0;
            GameObject thumbnailObj = null;

            foreach(var dropType in droppedDrops)
            {
                switch (dropType)
                {
                    case DropType.Bomb:
                        thumbnailObj = GameObject.Instantiate(bomb, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        // Instantiate with a parent takes the position in world space, so the
                        // local position is zeroed afterwards to centre the thumbnail on its slot.
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    case DropType.FireworkHorizontal:
                        thumbnailObj = GameObject.Instantiate(fireworkH, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    case DropType.FireworkVertical:
                        thumbnailObj = GameObject.Instantiate(fireworkV, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    case DropType.Plane:
                        thumbnailObj = GameObject.Instantiate(plane, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    case DropType.Rainbow:
                        thumbnailObj = GameObject.Instantiate(rainbow, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    default:
                        break;
                }

                // Each distinct type adds exactly one entry, because the set above never yields
                // the same type twice.
                dropThumbnails.Add(dropType, thumbnailObj);
            }

            foreach (var obstacleType in droppedObstacles)
            {
                switch (obstacleType)
                {
                    case ObstacleType.IceCream1:
                        thumbnailObj = GameObject.Instantiate(icecream1, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    case ObstacleType.Coconut1:
                        thumbnailObj = GameObject.Instantiate(coconut1, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    case ObstacleType.Coconut2:
                        thumbnailObj = GameObject.Instantiate(coconut2, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    case ObstacleType.Coconut3:
                        thumbnailObj = GameObject.Instantiate(coconut3, Vector3.zero, Quaternion.identity, targetLayout[layoutIndex]);
                        thumbnailObj.transform.localPosition = Vector3.zero;
                        layoutIndex++;
                        break;
                    default:
                        break;
                }

                obstacleThumbnails.Add(obstacleType, thumbnailObj);
            }
        }

        /// <summary>
        /// SetPattern must have run with a pattern containing dropType, or the dictionary lookup
        /// throws KeyNotFoundException.
        /// </summary>
        public void AnimateSpawn(DropType dropType)
        {
            GameObject thumbnailObj = dropThumbnails[dropType];

            // The thumbnail stays hidden while a pooled copy plays the fall from the same world
            // position.
            thumbnailObj.SetActive(false);

            GameObject animationObj = null;

            switch (dropType)
            {
                case DropType.Bomb:
                    // The copy is spawned from the same prefab as the thumbnail, so it looks
                    // identical, and it is returned to the pool by despawn in the callback below.
                    animationObj = TrashMan.spawn(bomb, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case DropType.FireworkHorizontal:
                    animationObj = TrashMan.spawn(fireworkH, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case DropType.FireworkVertical:
                    animationObj = TrashMan.spawn(fireworkV, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case DropType.Plane:
                    animationObj = TrashMan.spawn(plane, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case DropType.Rainbow:
                    animationObj = TrashMan.spawn(rainbow, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                default:
                    break;
            }

            // Layer -1 and normalized time 0 restart the fall clip from its beginning, and
            // Update(0) applies that pose at once.
            animationObj.GetComponent<Animator>().Play("GeneratorDropFall_A1", -1, 0);
            animationObj.GetComponent<Animator>().Update(0);

            // When the copy's animation-complete event runs, the copy is despawned and the
            // thumbnail is shown again. The prefab must carry a GeneratorThumbnailComponent for
            // this registration.
            animationObj.GetComponent<GeneratorThumbnailComponent>().RegisterAnimationCompleteEvent(() => 
            {
                TrashMan.despawn(animationObj);

                thumbnailObj.SetActive(true);
                // The born clip restarts from time 0, so the thumbnail replays its entrance on
                // every spawn.
                thumbnailObj.GetComponent<Animator>().Play("GeneratorDropBorn_A1", -1, 0);
                thumbnailObj.GetComponent<Animator>().Update(0);

                thumbnailObj.GetComponent<GeneratorThumbnailComponent>().RegisterStartFallEvent(() =>
                {
                });
            });

            // The action sound plays as soon as the fall starts, not when it finishes.
            actionAudio.PlayAudio();
        }

        /// <summary>
        /// Follows the same flow as the drop overload, keyed by obstacle type. SetPattern must have
        /// added obstacleType first.
        /// </summary>
        public void AnimateSpawn(ObstacleType obstacleType)
        {
            GameObject thumbnailObj = obstacleThumbnails[obstacleType];

            thumbnailObj.SetActive(false);

            GameObject animationObj = null;

            switch (obstacleType)
            {
                case ObstacleType.IceCream1:
                    animationObj = TrashMan.spawn(icecream1, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case ObstacleType.Coconut1:
                    animationObj = TrashMan.spawn(coconut1, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case ObstacleType.Coconut2:
                    animationObj = TrashMan.spawn(coconut2, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                case ObstacleType.Coconut3:
                    animationObj = TrashMan.spawn(coconut3, thumbnailObj.transform.position, Quaternion.identity);
                    break;
                default:
                    break;
            }

            animationObj.GetComponent<Animator>().Play("GeneratorDropFall_A1", -1, 0);
            animationObj.GetComponent<Animator>().Update(0);

            animationObj.GetComponent<GeneratorThumbnailComponent>().RegisterAnimationCompleteEvent(() =>
            {
                TrashMan.despawn(animationObj);

                thumbnailObj.SetActive(true);
                thumbnailObj.GetComponent<Animator>().Play("GeneratorDropBorn_A1", -1, 0);
                thumbnailObj.GetComponent<Animator>().Update(0);

                thumbnailObj.GetComponent<GeneratorThumbnailComponent>().RegisterStartFallEvent(() =>
                {
                });
            });

            actionAudio.PlayAudio();
        }

    }
}
