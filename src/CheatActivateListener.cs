/*
 * Watches touches for a secret tap sequence that opens the cheat popup. The screen is split into a
 * CheatRegion.x by CheatRegion.y grid, each new touch on the first finger is mapped to a 1-based
 * cell number, and _iterator counts how many CheatKey entries have been matched in order. A wrong
 * cell, or a gap longer than TimeoutDuration since the last match, restarts the sequence.
 * Completing it shows CheatPopup unless that popup is already open.
 */
using UnityEngine;
using Zenject;
using com.calnero.managers.cheatManager;

public class CheatActivateListener : MonoBehaviour {

    [Inject] private PopupManager _popupManager;
    [Inject] private CheatManager _cheatManager;

    [Inject] public float TimeoutDuration;
    [Inject] public int[] CheatKey;
    [Inject] public Vector2Int CheatRegion;
    
    private int _iterator = 0;
    private float _lastInputTime = 0;

    protected void Start() {

        // Disabling the component stops Update, which would otherwise dereference the missing
        // manager.
        if (_cheatManager == null) {

            Debug.LogError("Cannot find Cheat Manager");
            enabled = false;

        }

        if (_popupManager == null) {

            Debug.LogError("Cannot find Popup Manager");
            enabled = false;

        }

    }

    protected void Update() {

        if (CheatKey.Length == 0) {

            return;

        }

        if (!_cheatManager.CanCheat()) {

            return;

        }

        if (_iterator != 0) {

            // Real time keeps the timeout running even when Time.timeScale is changed.
            if (Time.realtimeSinceStartup - _lastInputTime > TimeoutDuration) {

                _iterator = 0;

            }

        }

        if (InputHelper.TouchCount > 0) {

            var touch = InputHelper.GetTouch(0);

            if (touch.phase == TouchPhase.Began) {

                var touchPosition = touch.position;

                // Normalizing to 0..1 makes the grid independent of screen resolution before it is
                // scaled to grid units.
                touchPosition.x /= Screen.width;
                touchPosition.y /= Screen.height;

                touchPosition.Scale(CheatRegion);

                var cell = Vector2Int.FloorToInt(touchPosition);

                // Cells are numbered row by row from the bottom-left, plus one. In a 3x3 region, a
                // tap at (0.5, 0.9) of the screen falls in cell (1,2), giving 2*3+1+1 = 8.
                var cellNumber = cell.y * CheatRegion.x + cell.x;
                cellNumber += 1;

                if (CheatKey[_iterator] == cellNumber) {

                    _iterator++;
                    _lastInputTime = Time.realtimeSinceStartup;

                    if (_iterator == CheatKey.Length) {

                        _iterator = 0;

                        if (!_popupManager.IsOpen<CheatPopup>()) {
                            _popupManager.Show<CheatPopup>();

                        }

                    }

                }
                else {

                    // A wrong tap restarts from the first key, even if that tap matches the first
                    // entry of CheatKey.
                    _iterator = 0;

                }

            }
        }
    }
}
