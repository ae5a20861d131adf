using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// A board square's tile, with the debug label the debug panel turns on.
    /// </summary>
    public class SquareView : MonoBehaviour
    {
        public SpriteRenderer spriteRenderer;
        public Renderer squareDebugView;

        public void SetModel(SquareModel square)
        {
            name = "Square " + square.pos;
            spriteRenderer.sprite = DebugManager.Instance.GetSelectedBoardSprites()[0];
            squareDebugView.enabled = false;
        }

        /// <summary>
        /// A short punch of the tile, as when a hit lands on it.
        /// </summary>
        public void Animate()
        {
            transform.DOPunchScale(Vector3.one * 0.1f, 0.2f);
        }
    }
}
