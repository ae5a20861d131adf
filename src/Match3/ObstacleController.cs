/*
 * Shows an obstacle model by loading a sprite named after its type from Resources, and plays
 * DOTween scale tweens for hits, clicks, hints and removal. AnimateDestroy shrinks the object to
 * zero over DestroyTime. When the tween completes, if GnomeManager still holds this model as the
 * ice at that square, the object removes that ice, despawns itself and rechecks the gnomes. Then
 * it runs onDestroyed once. ObstacleManager sets onDestroyed before it calls AnimateDestroy.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// An obstacle on the board as the player sees it, at its current layer; placeholder art, so its
    /// animations are their timing and what they do to its transform. A biscuit that breaks leaves the
    /// board and lets the gnome it held go.
    /// </summary>
    public class ObstacleController : MonoBehaviour
    {
        public const float DestroyTime = 0.3f;

        [NonSerialized] public ObstacleModel model;
        public SpriteRenderer spriteRenderer;

        /// <summary>
        /// Called once the destroy animation has played.
        /// </summary>
        [NonSerialized] public Action onDestroyed;

        public void SetModel(ObstacleModel model)
        {
            this.model = model;
            UpdateView();
        }

        public void UpdateView()
        {
            if (spriteRenderer == null)
            {
                // An unassigned renderer is looked up in the children once and kept.
                spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            }
            if (spriteRenderer != null && model != null)
            {
                spriteRenderer.sprite = Resources.Load<Sprite>("Match3/Obstacles/" + model.type);
            }
            // Scale goes back to one because the destroy tween leaves a pooled object at zero.
            transform.localScale = Vector3.one;
        }

        public void AnimateDecrease(SquarePosition position)
        {
            transform.DOPunchScale(Vector3.one * 0.2f, 0.2f);
        }

        public void AnimateDestroy(SquarePosition position)
        {
            // The model is captured now, so the completion compares against the obstacle that
            // began breaking even if model changes during the tween.
            ObstacleModel destroyed = model;
            transform.DOScale(0f, DestroyTime).OnComplete(() =>
            {
                // Container obstacles fail this check, so for them only the callback below runs.
                if (GnomeManager.Instance.GetIceObstacle(position) == destroyed)
                {
                    GnomeManager.Instance.RemoveIceObstacle(position);
                    GnomeManager.Instance.RemoveIceObstacleObject(position);
                    Clear();
                    TrashMan.despawn(gameObject);
                    GnomeManager.Instance.CheckGnomes();
                }
                if (onDestroyed != null)
                {
                    // The field is cleared before the call, so the callback cannot run twice.
                    Action destroyedCallback = onDestroyed;
                    onDestroyed = null;
                    destroyedCallback();
                }
            });
        }

        public void AnimateClick()
        {
            transform.DOPunchScale(Vector3.one * 0.1f, 0.15f);
        }

        public void AnimateIceCreamFallStop()
        {
            transform.DOPunchScale(Vector3.one * 0.1f, 0.15f);
        }

        public void AnimateHint()
        {
            transform.DOScale(1.1f, 0.3f);
        }

        public void ResetAnimation()
        {
            this.DOKill();
            transform.localScale = Vector3.one;
        }

        public void FreezeAnimation()
        {
        }

        public void ContinueIdle()
        {
        }

        public void Clear()
        {
            transform.DOKill();
            transform.localScale = Vector3.one;
            // Dropping the callback keeps a respawned object from running a previous owner's
            // cleanup.
            onDestroyed = null;
        }
    }
}
