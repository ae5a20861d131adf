using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using Newtonsoft.Json;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The match-3 levels of the game, by type and number (Resources/Levels: the list LevelInfos
    /// and one file per level, by id), the level to play and the one being played. Loading a level
    /// clears the board's managers and builds it from the level's data.
    /// </summary>
    public class LevelManager : BaseManager<LevelManager>
    {
        private const string LevelFolder = "Levels/";

        public int levelToLoad;
        public HashSet<BoosterType> selectedBoostersToLoad = new HashSet<BoosterType>();

        /// <summary>
        /// A level handed over by the level editor; while set, the match-3 scene plays it.
        /// </summary>
        public LevelData editorLevelData;

        public LevelMapByType levelMap = new LevelMapByType();

        [NonSerialized] public LevelModel currentLevel;
        [NonSerialized] public LevelData currentLevelData;
        public int currentLevelNo;

        protected override IEnumerator InitializeManager()
        {
            // Read at once, so a match-3 scene opened first finds its level on its first frame.
            levelMap.Init();
            var asset = Resources.Load<TextAsset>(LevelFolder + "LevelInfos");
            foreach (var levelInfo in JsonConvert.DeserializeObject<LevelInfoCollection>(asset.text).levelInfos)
            {
                levelInfo.testGroup = TestGroupUtility.Parse(levelInfo.group);
                levelMap.Get(levelInfo.type).Prepare(levelInfo.levelNo);
                levelMap.Get(levelInfo.type).Get(levelInfo.levelNo).Add(levelInfo);
            }

            SetManagerReady();
            yield break;
        }

        /// <summary>
        /// The data of the level of that number the player's test group plays, or null.
        /// </summary>
        public LevelData GetLevelData(int levelNo, LevelType type)
        {
            var levelInfo = levelMap.Get(type, levelNo);
            if (levelInfo == null)
            {
                return null;
            }

            var asset = Resources.Load<TextAsset>(LevelFolder + levelInfo.id);
            return asset != null ? JsonConvert.DeserializeObject<LevelData>(asset.text) : null;
        }

        /// <summary>
        /// The highest level number of that type.
        /// </summary>
        public int GetDebugLevelCount(LevelType type)
        {
            var numbers = levelMap.Get(type).map.Keys;
            return numbers.Count > 0 ? numbers.Max() : 0;
        }

        public void LoadLevel(int levelNo, LevelType type)
        {
            var levelData = GetLevelData(levelNo, type);
            if (levelData == null)
            {
                Debug.LogError("No " + type + " level " + levelNo);
                return;
            }

            Load(levelNo, levelData);
        }

        public void LoadFromEditor()
        {
            Load(0, editorLevelData);
        }

        public void LoadTestLevel()
        {
            Load(0, TestLevelGenerator.GenerateTestLevel());
        }

        public bool IsEditorMode()
        {
            return editorLevelData != null;
        }

        private void Load(int levelNo, LevelData levelData)
        {
            ClearAll();
            currentLevelNo = levelNo;
            currentLevelData = levelData;
            BoardManager.Instance.Match3Roots.gameObject.SetActive(true);

            PoolManager.Instance.InitPool(levelData);
            currentLevel = LevelModelFactory.Create(levelData);
            BoardManager.Instance.UpdateLevelModel(currentLevel);
            LevelModelFactory.CreateObstacles(currentLevel, levelData);
            LevelModelFactory.CreateDrops(currentLevel, levelData);

            BoardManager.Instance.InitBoard(currentLevel);
            DropManager.Instance.InitLevel(currentLevel);
            ObstacleManager.Instance.InitLevel(currentLevel);
            WallManager.Instance.InitLevel(currentLevel);
            GnomeManager.Instance.InitLevel(currentLevel);
            BlockManager.Instance.InitLevel(currentLevel);
            CarpetManager.Instance.InitLevel(currentLevel);
            SpawnManager.Instance.Init(currentLevel);
            GravityManager.Instance.Init();
            PlayerControlManager.Instance.Init();
            BoosterManager.Instance.InitLevel(currentLevel, selectedBoostersToLoad);
            Match3TutorialManager.Instance.Init(currentLevel);
            HintManager.Instance.Init();
            StateManager.Instance.state = BoardState.Play;
        }

        /// <summary>
        /// The board leaves the screen, e.g. under the win popup.
        /// </summary>
        public void HideBoard()
        {
            BoardManager.Instance.Match3Roots.gameObject.SetActive(false);
        }

        /// <summary>
        /// Every manager of the board lets go of the level being played.
        /// </summary>
        public void ClearAll()
        {
            AutoPlayManager.Instance.Clear();
            HintManager.Instance.Clear();
            PlayerControlManager.Instance.Clear();
            Match3TutorialManager.Instance.Clear();
            BoosterManager.Instance.Clear();
            PowerUpManager.Instance.Clear();
            GravityManager.Instance.Clear();
            ContainerManager.Instance.Clear();
            GnomeManager.Instance.Clear();
            BlockManager.Instance.Clear();
            CarpetManager.Instance.Clear();
            ObstacleManager.Instance.Clear();
            WallManager.Instance.Clear();
            TargetManager.Instance.Clear();
            LimitManager.Instance.Clear();
            PoolManager.Instance.Clear();
            BoardManager.Instance.Clear();
            AnimationTracker.Instance.Reset();
            currentLevel = null;
        }
    }
}
