using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The board's squares and its input: a touch on a square that lifts there is a tap (two on the
    /// same square in quick succession a double tap), and one that slides half a square away is a
    /// swipe toward that neighbour; they reach PlayerControlManager as OnClick, OnDoubleClick and
    /// OnSwap. While a hammer is chosen a tap uses it on the square.
    /// </summary>
    public class BoardSquaresController : MonoBehaviour
    {
        public const float DoubleTapTime = 0.4f;

        public BoardSquaresView boardSquaresView;

        private SquarePosition pressed;
        private bool swiped;
        private SquarePosition lastTap;
        private float lastTapTime;

        public void SetSquares()
        {
            boardSquaresView.SetSquares();
        }

        public void Clear()
        {
            boardSquaresView.Clear();
        }

        private void Update()
        {
            if (BoardManager.Instance == null || !boardSquaresView.HasSquares())
            {
                return;
            }

            Vector2 point = BoardManager.Instance.boardCamera.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                var pos = BoardManager.Instance.RealPositionToSquarePosition(point);
                pressed = boardSquaresView.squareObjects.ContainsKey(pos) ? pos : null;
                swiped = false;
            }
            else if (Input.GetMouseButton(0) && pressed != null && !swiped)
            {
                var offset = point - BoardManager.Instance.SquarePositionToRealGlobalPosition(pressed);
                if (Mathf.Max(Mathf.Abs(offset.x), Mathf.Abs(offset.y)) > 0.5f)
                {
                    swiped = true;
                    var direction = Mathf.Abs(offset.x) > Mathf.Abs(offset.y)
                        ? (offset.x > 0 ? SquarePosition.Right : SquarePosition.Left)
                        : (offset.y > 0 ? SquarePosition.Up : SquarePosition.Down);
                    PlayerControlManager.Instance.OnSwap(pressed, direction);
                }
            }

            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                if (!swiped && (BoosterManager.Instance.IsHammerSelected() || BoosterManager.Instance.IsRainbowHammerSelected()))
                {
                    UseHammer(pressed);
                }
                else if (!swiped)
                {
                    if (pressed == lastTap && Time.time - lastTapTime <= DoubleTapTime)
                    {
                        lastTap = null;
                        PlayerControlManager.Instance.OnDoubleClick(pressed);
                    }
                    else
                    {
                        lastTap = pressed;
                        lastTapTime = Time.time;
                        PlayerControlManager.Instance.OnClick(pressed);
                    }
                }

                pressed = null;
            }
        }

        /// <summary>
        /// A tap while a hammer is chosen hits the square with it, where the hammer can; a rainbow
        /// hammer that cannot shows so.
        /// </summary>
        private void UseHammer(SquarePosition pos)
        {
            if (StateManager.Instance.IsUserActionsLocked() || !BoardManager.Instance.ValidatePosition(pos)
                || !Match3TutorialManager.Instance.IsClickActionAllowed(pos))
            {
                return;
            }

            if (BoosterManager.Instance.IsHammerSelected())
            {
                if (BoosterManager.Instance.CanUseHammerOn(pos))
                {
                    BoosterManager.Instance.UseHammerOn(pos);
                }
            }
            else if (BoosterManager.Instance.CanUseRainbowHammerOn(pos))
            {
                BoosterManager.Instance.UseRainbowHammerOn(pos);
            }
            else
            {
                BoosterManager.Instance.CreateRainbowNotUsableTween(pos);
            }
        }
    }
}
