/*
 * Drives an in-game debug panel whose public methods are wired to UI controls. It swaps the sprite
 * sets used for drops and board tiles, toggles per-square debug overlays, jumps between Master
 * levels, spawns random power-ups and unlocks boosters. It stores the selected drop and board set
 * indices, which other code reads through the GetSelected methods, and the empty and obstacle
 * probabilities set from dropdowns. Awake publishes the component as the static Instance, so those
 * readers need it to have run first. Level, popup and unlock services come through Zenject
 * injection, while board, container and drop managers are reached through their static instances.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenject;

namespace Match3 {
    public class DebugManager : MonoBehaviour  {

        /// <summary>
        /// Holds the most recently awakened DebugManager.
        /// </summary>
        public static DebugManager Instance;

        public GameObject DebugUI;
        public LevelNameView levelName;
        public Dropdown emptyProbabilityDropdown;
        public Dropdown obstacleProbabilityDropdown;
        public Dropdown dropSetDropdown;
        public Dropdown boardSetDropdown;
        public Text locksText;

        public DebugActionMode actionMode;
        public bool enableSquareDebug = false;
        public bool enablePlaneTargetDebug = false;
        
        /// <summary>
        /// Percentages in steps of ten, set from a dropdown index in ChangeEmptyProbability and
        /// ChangeObstacleProbability.
        /// </summary>
        public int emptySquareProbability = 10;
        public int obstacleSquareProbability = 10;

        /// <summary>
        /// Indexed by selectedDropSet, which is copied straight from dropSetDropdown.value, so the
        /// dropdown options must line up one-to-one with this list; boardSets pairs with
        /// boardSetDropdown the same way.
        /// </summary>
        public List<DropViewSet> dropViewSets = new List<DropViewSet>();
        private int selectedDropSet = 0;
        public List<BoardSet> boardSets = new List<BoardSet>();
        private int selectedBoardSet = 0;

        [Inject] private PopupManager _popupManager;
        [Inject] private UnlockManager _unlockManager;
        [Inject] private LevelManager _levelManager;

        /// <summary>
        /// Stores the new index and resets hints. It then refreshes the view of every square that
        /// holds a drop, so each drop can pick up the sprites returned by
        /// GetSelectedDropViewSprites.
        /// </summary>
        public void ChangeSelectedDropSet() {
            selectedDropSet = dropSetDropdown.value;
            HintManager.Instance.Reset();
            // should refresh drops
            foreach (SquareModel square in _levelManager.currentLevel.squares.Values) {
                if(square.HasDrop()) ContainerManager.Instance.GetContainerController(square).dropController.view.RefreshView();
            }
        }

        public void ChangeSelectedBoardSet() {
            selectedBoardSet = boardSetDropdown.value;
            HintManager.Instance.Reset();
            BoardManager.Instance.RefreshBoardViews();
        }

        public List<Sprite> GetSelectedDropViewSprites() {
            return dropViewSets[selectedDropSet].sprites;
        }

        public List<Sprite> GetSelectedDropViewGlows() {
            return dropViewSets[selectedDropSet].glows;
        }

        public List<Sprite> GetSelectedBoardSprites() {
            return boardSets[selectedBoardSet].sprites;
        }

        private void Awake() {
            Instance = this;
        }

        public void ShowDebugUI() {
            // Toggles visibility, and the level label is refreshed on every call, whether the
            // panel opens or closes.
            DebugUI.SetActive(!DebugUI.activeSelf);
            levelName.Set(_levelManager.currentLevelNo.ToString());
        }

        /// <summary>
        /// Square debug and plane-target debug share each square's squareDebugView, so switching
        /// one forces the other flag off. Every view is then enabled with the new value of this
        /// flag.
        /// </summary>
        public void ToggleSquareDebug() {
            enableSquareDebug = !enableSquareDebug;
            enablePlaneTargetDebug = false;
            foreach(SquareView squareView in BoardManager.Instance.boardSquaresController.boardSquaresView.squareObjects.Values) {
                squareView.squareDebugView.enabled = enableSquareDebug;
            }
        }

        public void TogglePlaneTargetDebug() {
            enableSquareDebug = false;
            enablePlaneTargetDebug = !enablePlaneTargetDebug;
            foreach(SquareView squareView in BoardManager.Instance.boardSquaresController.boardSquaresView.squareObjects.Values) {
                squareView.squareDebugView.enabled = enablePlaneTargetDebug;
            }
        }

        public void PrintLocks() {
            locksText.text = BoardManager.Instance.PrintLocks();
        }

        public void PrintAnimations() {
            locksText.text = AnimationTracker.Instance.PrintAnimations();
        }

        public void StartTutorials() {
            Match3TutorialManager.Instance.StartTutorials();
        }

        /// <summary>
        /// Gathers Base squares that have a container whose drop is not already a power-up,
        /// shuffles them, and turns up to three of them into random stable power-ups.
        /// </summary>
        public void RandomPowerUps() {
            List<SquareModel> squares = new List<SquareModel>();
            foreach(SquareModel squareModel in BoardManager.Instance) {
                if(squareModel.type == SquareType.Base && 
                   ContainerManager.Instance.HasContainerAt(squareModel.pos)) {
                    if(squareModel.HasDrop()) {
                        if(PowerUpManager.Instance.IsPowerUp(squareModel.container.drop)) continue;
                    }
                    squares.Add(squareModel);
                }
            }
            squares.Shuffle();
            for(int i = 0; i < Mathf.Min(squares.Count, 3); i++) {
                SquareModel model = squares[i];
                // The old container is removed from the model and its object destroyed first, so
                // CreateDrop finds an empty square and builds a fresh container there.
                ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(model));
                // Range(0, 13) yields 0 to 12, giving weights of Bomb 4/13, horizontal firework
                // 4/13, vertical firework 2/13, rainbow 2/13 and plane 1/13; for example, 9 gives
                // a vertical firework.
                int random = UnityEngine.Random.Range(0, 13);
                if (random < 4) DropManager.Instance.CreateDrop(model.pos, DropType.Bomb, true);
                else if(random < 8) DropManager.Instance.CreateDrop(model.pos, DropType.FireworkHorizontal, true);
                else if(random < 10) DropManager.Instance.CreateDrop(model.pos, DropType.FireworkVertical, true);
                else if (random < 12) DropManager.Instance.CreateDrop(model.pos, DropType.Rainbow, true);
                else DropManager.Instance.CreateDrop(model.pos, DropType.Plane, true);
            }
        }

        public void OpenLevelSelectionPopup() {
            LevelSelectionPopup popup = _popupManager.Show<LevelSelectionPopup>();
            popup.Init();
        }

        public void NextLevel() {
            // Clamped to the debug level count, then stepped forward past numbers with no level
            // data, stopping at 500. For example, with current 10, count 20 and no data for 11,
            // this loads 12.
            int nextLevelNo = Mathf.Min(_levelManager.currentLevelNo + 1, _levelManager.GetDebugLevelCount(LevelType.Master));
            while(_levelManager.GetLevelData(nextLevelNo, LevelType.Master) == null && nextLevelNo < 500) nextLevelNo++;
            _levelManager.LoadLevel(nextLevelNo, LevelType.Master);
            levelName.Set(nextLevelNo.ToString());
        }

        public void PreviousLevel() {
            // Clamped to at least 1, then stepped down while no level data exists and the number
            // is above 0.
            int previousLevelNo = Mathf.Max(_levelManager.currentLevelNo - 1, 1);
            while(_levelManager.GetLevelData(previousLevelNo, LevelType.Master) == null && previousLevelNo > 0) previousLevelNo--;
            _levelManager.LoadLevel(previousLevelNo, LevelType.Master);
            levelName.Set(previousLevelNo.ToString());
        }

        public void ChangeActionMode() {
            ActionSelectionPopup popup = _popupManager.Show<ActionSelectionPopup>();
            popup.Init();
        }

        public void ChangeEmptyProbability() {
            // Dropdown index times ten; for example, option 3 gives 30.
            emptySquareProbability = emptyProbabilityDropdown.value * 10;
        }

        public void ChangeObstacleProbability() {
            obstacleSquareProbability = obstacleProbabilityDropdown.value * 10;
        }

        public void UnlockBoosters() {
            // Each booster enum value is cast to int to serve as the unlock id.
            _unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.Hammer);
            _unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.DoublePlanes);
            _unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.RainbowHammer);
            _unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.BombAndFirework);
            _unlockManager.Unlock(UnlockType.Booster, (int)BoosterType.Rainbow);
        }

        public void LoadTestLevel() {
            _levelManager.LoadTestLevel();
        }
    }

    /// <summary>
    /// Serializable so inspector lists can hold these sets; glows is read with sprites for the same
    /// selected index.
    /// </summary>
    [System.Serializable]
    public class DropViewSet {
        public List<Sprite> sprites;
        public List<Sprite> glows;
    }

    [System.Serializable]
    public class BoardSet {
        public List<Sprite> sprites;
    }
}
