using System;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// A block on the board as the player sees it, over all its squares, showing the items it still
    /// holds; placeholder art, so its animations are their timing and what they do to its transform.
    /// </summary>
    public class BlockController : MonoBehaviour
    {
        public const float DestroyTime = 0.3f;

        public SpriteRenderer spriteRenderer;
        public TextMesh amountText;

        private BlockModel model;

        public void SetModel(BlockModel model)
        {
            this.model = model;
            spriteRenderer.sprite = Resources.Load<Sprite>("Match3/Blocks/" + model.type);
            amountText.text = model.durability.ToString();

            // The block's centre is the middle of the squares it covers.
            Vector2 center = Vector2.zero;
            foreach (var position in model.templatePositions)
            {
                center += BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
            }
            transform.position = center / model.templatePositions.Count;
        }

        public void SetOrderLayer(SquarePosition mainPosition)
        {
            spriteRenderer.sortingOrder = 10 + mainPosition.row;
        }

        /// <summary>
        /// Called before the model's durability goes down, so one item less is shown.
        /// </summary>
        public void AnimateDecrease()
        {
            amountText.text = Mathf.Max(model.durability - 1, 0).ToString();
            transform.DOPunchScale(Vector3.one * 0.1f, 0.2f);
        }

        public void AnimateDestroy(Action onDestroyed, Action onComplete)
        {
            transform.DOScale(0f, DestroyTime).OnComplete(() =>
            {
                onDestroyed();
                onComplete();
            });
        }

        public void Clear()
        {
            transform.DOKill();
            transform.localScale = Vector3.one;
            model = null;
        }
    }
}
