/*
 * Sizes TrashMan object pools for a level. Inspector-listed prefabs are registered once, then the
 * drop, container and highlight bins are rebuilt to the level's count of non-Empty squares. Each
 * obstacle particle bin is rebuilt to that obstacle's base-type count, capped at 50. InitPool
 * fills obstacleCounts before InitObstacleParticlePool reads it, so that order must hold.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Non-generic subclass so the prefab-to-count map can be serialized and edited in the inspector.
/// </summary>
[System.Serializable]
public class GameObjectIntDictionary : SerializableDictionary<GameObject, int> { }

namespace Match3 {
    public class PoolManager : MonoBehaviour {
        public static PoolManager Instance;

        /// <summary>
        /// Maps each prefab to the number of instances its bin preallocates.
        /// </summary>
        public GameObjectIntDictionary poolTuples;

        private Dictionary<ObstacleType, int> obstacleCounts = new Dictionary<ObstacleType, int>();

        void Awake() {
            Instance = this;
        }

        public void InitPool(LevelData levelData) {
            // Counts are rebuilt for each level, so values from the previous level cannot inflate
            // the new bins.
            obstacleCounts.Clear();

            // initialize pool tuples
            foreach(GameObject tupleGo in poolTuples.Keys) {
                // A bin is created only if TrashMan has none for the prefab, so repeated InitPool
                // calls do not register duplicates.
                if(TrashMan.recycleBinForGameObject(tupleGo) == null) {
                    TrashManRecycleBin recycleBin = new TrashManRecycleBin();
                    recycleBin.prefab = tupleGo;
                    recycleBin.instancesToPreallocate = poolTuples[tupleGo];

                    TrashMan.manageRecycleBin(recycleBin);
                }
            }

            int maxColorDropCount = 0;

            // Each non-Empty square adds one. Example: a 9×9 level with 6 Empty squares gives 75.
            foreach(SquareData squareData in levelData.squares) {
                if(squareData.squareType != SquareType.Empty) {
                    maxColorDropCount++;

                    if(squareData.obstacles != null) {
                        foreach(ObstacleData obstacleData in squareData.obstacles) {
                            // Obstacles are keyed by base type, so variants that share a base type
                            // add to one count.
                            if(!obstacleCounts.ContainsKey(obstacleData.obstacleType.GetBaseType())) {
                                obstacleCounts.Add(obstacleData.obstacleType.GetBaseType(), 0);
                            }

                            obstacleCounts[obstacleData.obstacleType.GetBaseType()]++;
                        }
                    }
                }
            }

            // Each named bin is emptied and re-preallocated to the square count, since at most one
            // drop, container and highlight fits per square.
            TrashManRecycleBin colorDropPool = TrashMan.recycleBinForGameObjectName("ColorDrop");
            colorDropPool.clearBin(true);
            colorDropPool.instancesToPreallocate = maxColorDropCount;
            colorDropPool.initialize();

            TrashManRecycleBin containerPool = TrashMan.recycleBinForGameObjectName("Container");
            containerPool.clearBin(true);
            containerPool.instancesToPreallocate = maxColorDropCount;
            containerPool.initialize();

            TrashManRecycleBin squareHighlightPool = TrashMan.recycleBinForGameObjectName("SquareHighlightAnimation");
            squareHighlightPool.clearBin(true);
            squareHighlightPool.instancesToPreallocate = maxColorDropCount;
            squareHighlightPool.initialize();

            InitObstacleParticlePool(ObstacleType.Biscuit1, "IceParticle");
            InitObstacleParticlePool(ObstacleType.Box1, "BoxParticle");
            InitObstacleParticlePool(ObstacleType.Chain1, "ChainParticle");
            InitObstacleParticlePool(ObstacleType.Coconut1, "CoconutParticle");
            InitObstacleParticlePool(ObstacleType.Honey1, "HoneyParticle");
            InitObstacleParticlePool(ObstacleType.IceCream1, "IceCreamParticle");
            InitObstacleParticlePool(ObstacleType.IceCube1, "JellyParticle");
        }

        /// <summary>
        /// The key must equal what GetBaseType returns, or the bin gets 0. Example: 80 matching
        /// obstacles preallocate 50, and a missing type preallocates 0.
        /// </summary>
        void InitObstacleParticlePool(ObstacleType type, string binName) {
            TrashManRecycleBin particlePool = TrashMan.recycleBinForGameObjectName(binName);
            particlePool.clearBin(true);

            if(obstacleCounts.ContainsKey(type)) {
                particlePool.instancesToPreallocate = Mathf.Min(obstacleCounts[type], 50);
            }
            else {
                particlePool.instancesToPreallocate = 0;
            }

            particlePool.initialize();
        }

        public void Clear() {}
    }
}
