/*
 * Holds the current level's board, the camera framing for the active board area, and the
 * per-square lock table. A level can be split into several board areas. InitBoard starts on the
 * last area and frames it, and StartMultipleBoardAnimation steps the board down to area 1.
 * NextBoardArea then advances one area at a time. It first waits for running animations, triggers
 * walls and obstacles, and slides the board roots. During each move, user input, hints and
 * colliders are switched off and then restored. Enumerating the manager yields only the squares
 * that belong to the active area. Coordinate helpers convert between grid positions and world
 * positions centered on Match3Roots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Match3
{
    public class BoardManager : MonoBehaviour, IEnumerable
    {
        public static BoardManager Instance;

        public BoardBordersController boardBordersController;
        public BoardSquaresController boardSquaresController;
        public BoardAreaMaskController boardAreaMaskController;
        public Camera boardCamera;
        public BackgroundFitter backgroundFitter;
        public Transform Match3Roots;
        public Transform animationsRoot;

        [NonSerialized] public int activeBoardAreaIndex = 0;

        private Coroutine boardMoveCoroutine;
        private LevelModel currentLevel;

        /// <summary>
        /// Added to the computed area center. The negative x shifts the camera left of the board's
        /// center.
        /// </summary>
        public Vector3 cameraOffset = new Vector3(-1.25f, 0f, 0f);

        /// <summary>
        /// Maps a position hash to a set of lock labels. A square is locked while its inner
        /// dictionary exists, and its bool values are always true, so only the keys matter.
        /// </summary>
        private Dictionary<int, Dictionary<string, bool>> locks = new Dictionary<int, Dictionary<string, bool>>();
        
        #region Unity Methods

        private void Awake ()
        {
            Instance = this;
        }

        #endregion

        #region Board Methods

        /// <summary>
        /// Both views are cleared before they are rebuilt, so their old contents are not kept.
        /// </summary>
        public void RefreshBoardViews()
        {
            boardBordersController.Clear();
            boardBordersController.SetBorders();
            boardSquaresController.Clear();
            boardSquaresController.SetSquares();
        }  

        public void InitBoard (LevelModel currentLevel) 
        {
            UpdateLevelModel(currentLevel);

            // Play starts on the last area. StartMultipleBoardAnimation later walks the board back
            // toward area 1.
            activeBoardAreaIndex = currentLevel.boardAreas.Count - 1;

            boardCamera.transform.position = CalculateCameraPosition(activeBoardAreaIndex);

            StartCoroutine(InitBg());

            boardBordersController.SetBorders();

            boardSquaresController.SetSquares();
        }

        /// <summary>
        /// Waits one frame before fitting the background and masks.
        /// </summary>
        protected IEnumerator InitBg()
        {
            yield return null;
            backgroundFitter.FitBackgroundImage();
            boardAreaMaskController.InitMasks(false);
        }

        public void UpdateLevelModel(LevelModel currentLevel)
        {
            this.currentLevel = currentLevel;
        }
 
        /// <summary>
        /// Triggers board moving to the next board area.
        /// </summary>
        public void NextBoardArea()
        {
            // Advances only when a later area exists. Only one move coroutine runs at a time,
            // because WaitAndMoveBoard resets the handle to null when it finishes.
            if (currentLevel.boardAreas.Count - 1 > activeBoardAreaIndex)
            {
                if (boardMoveCoroutine == null)
                {
                    boardMoveCoroutine = StartCoroutine(WaitAndMoveBoard());
                }
            }
        }

        public void StartMultipleBoardAnimation(Action onComplete)
        {
            HintManager.Instance.DisableHints();
            StateManager.Instance.LockUserActions();
            PlayerControlManager.Instance.CancelSelection();
            ToggleColliders(false);

            // Tweening the camera to its current position changes nothing. It works as a
            // one-second delay before the area steps start.
            boardCamera.transform.DOMove(boardCamera.transform.position, 1f).OnComplete(() =>
            {
                MultipleBoardStartAnimation(() =>
                {
                    boardAreaMaskController.PartiallyEnableMasks();
                    StateManager.Instance.UnlockUserActions();
                    HintManager.Instance.EnableHints();
                    ToggleColliders(true);

                    onComplete();
                });
            });
        }

        /// <summary>
        /// Polls every 0.25 seconds until no tracked animations remain. It then triggers walls and
        /// obstacles, but only when the current area is not separated. It waits again so those
        /// effects finish before the board slides.
        /// </summary>
        private IEnumerator WaitAndMoveBoard()
        {
            HintManager.Instance.DisableHints();

            StateManager.Instance.LockUserActions();

            PlayerControlManager.Instance.CancelSelection();

            ToggleColliders(false);

            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }

            if (!currentLevel.boardAreas[activeBoardAreaIndex].isSeparated)
            {
                WallManager.Instance.TriggerAllWalls();
                TriggerObstacles();   
            }
            
            while (AnimationTracker.Instance.GetRegisteredAnimaitonCount() != 0)
            {
                yield return new WaitForSeconds(0.25f);
            }

            activeBoardAreaIndex++;
            BoardMoveAnimation(activeBoardAreaIndex - 1, activeBoardAreaIndex, () =>
            {
                boardAreaMaskController.InitMasks(true);

                StateManager.Instance.UnlockUserActions();

                HintManager.Instance.EnableHints();

                ToggleColliders(true);

                // Matches are checked on the newly active area before the handle is cleared. This
                // allows the next NextBoardArea call.
                MatchManager.Instance.CheckAll();

                boardMoveCoroutine = null;
            });
        }
        
        /// <summary>
        /// Steps down one area at a time and recurses until index 1 is active. Started on index 1,
        /// it completes at once.
        /// </summary>
        private void MultipleBoardStartAnimation(Action completeCallback)
        {
            if (activeBoardAreaIndex == 1)
            {
                completeCallback();
                return;
            }

            activeBoardAreaIndex--;
            BoardMoveAnimation(activeBoardAreaIndex + 1, activeBoardAreaIndex, () =>
            {
                boardAreaMaskController.InitMasks(true);

                if (activeBoardAreaIndex == 1)
                {
                    completeCallback();
                }
                else
                {
                    MultipleBoardStartAnimation(completeCallback);
                }
            });
        }

        /// <summary>
        /// Moves the board roots relative to their current position by the difference between the
        /// two areas' start positions. Example: old start (col 0, row 10) and new start (col 0, row
        /// 0) give (0, 10). Because the tween is speed based, 5 is a speed in units per second, not
        /// a duration, so this move takes about 2 seconds at a linear ease.
        /// </summary>
        private void BoardMoveAnimation(int oldIndex, int newIndex, Action callback)
        {
            var oldOffset = currentLevel.boardAreas[oldIndex].startPosition;
            var newOffset = currentLevel.boardAreas[newIndex].startPosition;

            var diffOffset = new Vector3(oldOffset.col - newOffset.col, oldOffset.row - newOffset.row);

            boardAreaMaskController.EnableAllMasks();

            Match3Roots.transform.DOMove(diffOffset, 5).SetRelative().SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
            {
                callback.Invoke();
            });
        }

        /// <summary>
        /// Enumerating this manager visits only squares in the active area. For honey, one PowerUp
        /// trigger is sent per remaining durability point, so a honey obstacle with durability 2 is
        /// hit twice. Jam1 gets one trigger.
        /// </summary>
        private void TriggerObstacles()
        {
            foreach (SquareModel squareModel in this)
            {
                if (squareModel.HasObstacle())
                {
                    var obstacle = ObstacleManager.Instance.GetPriorObstacle(squareModel);
                    if (obstacle != null)
                    {
                        if (ObstacleManager.Instance.IsHoney(obstacle.type))
                        {
                            for (int i = 0; i < obstacle.durability; i++)
                            {
                                TriggerRouter.Trigger(squareModel.pos, TriggerSource.PowerUp);    
                            }
                        }
                        else if (obstacle.type == ObstacleType.Jam1)
                        {
                            TriggerRouter.Trigger(squareModel.pos, TriggerSource.PowerUp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches both 3D and 2D colliders under the board roots. GetComponentsInChildren without
        /// includeInactive skips colliders on inactive objects.
        /// </summary>
        private void ToggleColliders(bool enable)
        {
            foreach (Collider collider in Match3Roots.GetComponentsInChildren<Collider>())
            {
                collider.enabled = enable;
            }

            foreach (Collider2D collider in Match3Roots.GetComponentsInChildren<Collider2D>())
            {
                collider.enabled = enable;
            }
        }

        /// <summary>
        /// Centers the camera between the area's first and last squares in world space. It then
        /// sets orthographicSize so the taller or wider need fits. Height is counted with 2 extra
        /// rows when a generator sits on the top row, and with at least 8 rows. Width is also at
        /// least 8 and gets an extra 2.5 margin. Example: a 9x10 area, no generator, aspect 0.5625:
        /// height extent 5.25, width extent 4.5+0.25+2.5=7.25. 5.25×0.5625≈2.95 is less than 7.25,
        /// so the size becomes 7.25/0.5625≈12.89.
        /// </summary>
        private Vector3 CalculateCameraPosition(int boardAreaIndex)
        {
            var startPos = currentLevel.boardAreas[boardAreaIndex].startPosition;
            var endPos = currentLevel.boardAreas[boardAreaIndex].endPosition;

            int boardWidth = endPos.col - startPos.col + 1;
            int boardHeight = endPos.row - startPos.row + 1;

            Vector3 origin = SquarePositionToRealGlobalPosition(startPos);
            Vector3 last = SquarePositionToRealGlobalPosition(endPos);

            var cameraCenter = (last + origin) / 2;
            
            int checkIfGeneratorExistHeight = boardHeight;
            if (IsGeneratorOffsetExists(currentLevel, boardHeight))
            {
                checkIfGeneratorExistHeight += 2;
            }

            int checkCameraBoardHeight = Mathf.Max(checkIfGeneratorExistHeight, 8);
            float checkCameraHeightExtend = (float) checkCameraBoardHeight / 2 + 0.25f;

            int checkCameraBoardWidth = Mathf.Max(boardWidth, 8);
            float checkCameraWidthExtend = (float) checkCameraBoardWidth / 2 + 0.25f + 2.5f;

            if (checkCameraHeightExtend * boardCamera.aspect >= checkCameraWidthExtend)
            {
                boardCamera.orthographicSize = checkCameraHeightExtend;
            }
            else
            {
                boardCamera.orthographicSize = checkCameraWidthExtend / boardCamera.aspect;
            }

            return cameraCenter + cameraOffset + new Vector3(0, 0, boardCamera.transform.position.z);
        }

        /// <summary>
        /// Applies only to boards taller than 6 rows. It returns true when any spawn point with a
        /// generator pattern has a row at or above height-1, counted over every square of the
        /// level.
        /// </summary>
        private bool IsGeneratorOffsetExists(LevelModel level, int height)
        {
            if (height > 6)
            {
                foreach (var square in level.squares.Values)
                {
                    if (!square.isSpawnPoint)
                    {
                        continue;
                    }

                    if (square.spawnPattern == null)
                    {
                        continue;
                    }

                    if (square.spawnPattern.isGenerator)
                    {
                        if (square.pos.row >= height - 1)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool IsMultipleBoard()
        {
            return currentLevel.boardAreas.Count > 1;
        }

        public void AnimateSquareView(SquarePosition pos)
        {
            if (ValidatePosition(pos) && GetSquare(pos).type != SquareType.None)
            {
                boardSquaresController.boardSquaresView.AnimateSquare(pos);
            }
        }

        public bool ValidatePosition(SquarePosition pos)
        {
            // Area 0 accepts any position with a non-negative board index. Any other active area
            // accepts only its own index.
            return pos.boardIndex == activeBoardAreaIndex || (pos.boardIndex >= 0 && activeBoardAreaIndex == 0);
        }

        public bool ValidatePosition(int col, int row)
        {	
			// Coordinates outside the grid are rejected before SquarePosition.New is called.
			if (SquarePosition.Contains(col, row))
			{
				var pos = SquarePosition.New(col, row);
				return pos.boardIndex == activeBoardAreaIndex || (pos.boardIndex >= 0 && activeBoardAreaIndex == 0);
			}

			return false;
        }

        public int GetBoardAreaIndexOf(SquarePosition pos)
        {
	        return pos.boardIndex;
        }

        public SquareModel GetSquare(SquarePosition pos)
        {
	        return pos.squareModel;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Yields nothing when no level is loaded.
            if (currentLevel != null)
            {
                foreach (var squareModel in currentLevel.squares.Values)
                {
                    if (ValidatePosition(squareModel.pos))
                    {
                        yield return squareModel;
                    }
                }
            }
        }

        public Vector2 SquarePositionToRealLocalPosition(SquarePosition pos)
        {
            return SquarePositionToRealLocalPosition(pos.col, pos.row);
        }

        /// <summary>
        /// Uses integer division for the half size, so the grid is centered on the origin. Width 9
        /// gives columns 0..8 at x −4..4. Width 8 gives columns 0..7 at x −4..3.
        /// </summary>
        public Vector2 SquarePositionToRealLocalPosition(int col, int row)
        {
            return new Vector2(col - currentLevel.width / 2,
                row - currentLevel.height / 2);
        }

        public Vector2 SquarePositionToRealGlobalPosition(SquarePosition pos)
        {
            return SquarePositionToRealGlobalPosition(pos.col, pos.row);
        }

        public Vector2 SquarePositionToRealGlobalPosition(int col, int row)
        {
            return new Vector2(Match3Roots.position.x + (col - currentLevel.width / 2),
                Match3Roots.position.y + (row - currentLevel.height / 2));
        }

        /// <summary>
        /// Inverse of SquarePositionToRealGlobalPosition. Each column covers the half-open interval
        /// (x−0.5, x+0.5] around its center. With width 9, column 0 at x −4 covers (−4.5, −3.5].
        /// The 0.5 or 1 term keeps this true for both even and odd widths.
        /// </summary>
        public SquarePosition RealPositionToSquarePosition(Vector2 pos)
        {
            return SquarePosition.New(
                Mathf.CeilToInt(pos.x - Match3Roots.position.x + currentLevel.width / 2f -
                                (currentLevel.width % 2 == 0 ? 0.5f : 1f)),
                Mathf.CeilToInt(pos.y - Match3Roots.position.y + currentLevel.height / 2f -
                                (currentLevel.height % 2 == 0 ? 0.5f : 1f)));
        }

        /// <summary>
        /// Locking the same label twice leaves a single entry, so one UnlockSquare with that label
        /// releases it.
        /// </summary>
        public void LockSquare(SquarePosition pos, string label)
        {
            if (!locks.ContainsKey(pos.hash))
            {
                locks.Add(pos.hash, new Dictionary<string, bool>());
            }

            locks[pos.hash][label] = true;
        }

        public void LockSquares(List<SquarePosition> positions, string label)
        {
            foreach (var pos in positions)
            {
                LockSquare(pos, label);
            }
        }

        /// <summary>
        /// Drops the position's entry once its last label is removed, so IsLocked turns false. An
        /// unknown position or label is only logged.
        /// </summary>
        public void UnlockSquare(SquarePosition pos, string label)
        {
            if (locks.ContainsKey(pos.hash))
            {
                if (locks[pos.hash].Remove(label))
                {
                    if (locks[pos.hash].Values.Count == 0)
                    {
                        locks.Remove(pos.hash);
                    }
                }
                else
                {
                    Debug.Log("Wtf unlock label: " + pos + " " + label);
                }
            }
            else
            {
                Debug.Log("Wtf unlock position: " + pos);
            }
        }

        public void UnlockSquares(List<SquarePosition> positions, string label)
        {
            foreach (var pos in positions)
            {
                UnlockSquare(pos, label);
            }
        }

        public bool IsLocked(SquarePosition pos)
        {
            return locks.ContainsKey(pos.hash);
        }

        public int LockCount(SquarePosition pos)
        {
            if (locks.ContainsKey(pos.hash))
            {
                return locks[pos.hash].Values.Count;
            }

            return 0;
        }

        /// <summary>
        /// Logs each position and label. It returns the labels alone, each followed by a newline.
        /// </summary>
        public string PrintLocks()
        {
            var str = string.Empty;
            foreach (var id in locks.Keys)
            {
                foreach (var label in locks[id].Keys)
                {
                    Debug.Log(id + " - " + label);
                    str += label + Environment.NewLine;
                }
            }

            return str;
        }

        /// <summary>
        /// Resets the active area to 0, clears the views and every lock, and detaches the
        /// containers from the level's squares before dropping the level.
        /// </summary>
        public void Clear()
        {
            activeBoardAreaIndex = 0;
            boardBordersController.Clear();
            boardSquaresController.Clear();
            locks.Clear();
            if (currentLevel != null)
            {
                foreach (var square in currentLevel.squares.Values)
                {
                    square.container = null;
                }
            }

            currentLevel = null;
        }

        #endregion
    }
}
