/*
 * Every tween is stored in tweens so that ResetAnimation and Clear can kill all of them at once.
 * Play is the shared timer behind the destroy and spawn animations. SetDrop binds a model, looks
 * up the DropView only when none is assigned, and resets the scale and the frozen flag. Clear
 * kills the tweens, resets the transform and drops the model, so the object can take a new model
 * through SetDrop. The frozen flag is only stored and reported; it does not stop tweens.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// A piece on the board as the player sees it: its model and view, and its animations. The art is
    /// placeholder: each animation is its timing, calling back near its end and at its end, and what
    /// it does to the piece's transform.
    /// </summary>
    public class DropController : MonoBehaviour
    {
        /// <summary>
        /// Both the shrink duration and the time at which a destroy's onComplete fires.
        /// </summary>
        public const float DestroyTime = 0.3f;

        [NonSerialized] public DropModel model;
        public DropView view;

        private readonly List<Tween> tweens = new List<Tween>();
        private bool frozen;

        public void SetDrop(DropModel model)
        {
            this.model = model;
            if (view == null)
            {
                view = GetComponent<DropView>();
            }
            view.SetDropType(model);
            transform.localScale = Vector3.one;
            frozen = false;
        }

        /// <summary>
        /// Runs nearEnd at three quarters of the time and onComplete at its end.
        /// </summary>
        protected void Play(float time, Action nearEnd, Action onComplete)
        {
            // With a time of 0.3, nearEnd fires at 0.225 and onComplete at 0.3. Null callbacks are
            // skipped.
            tweens.Add(DOVirtual.DelayedCall(time * 0.75f, () => { if (nearEnd != null) nearEnd(); }));
            tweens.Add(DOVirtual.DelayedCall(time, () => { if (onComplete != null) onComplete(); }));
        }

        public void AnimateBorn(bool isGeneratorSpawn)
        {
            // The piece starts at half size and grows over 0.3 seconds for a generator spawn, or
            // over 0.15 seconds otherwise.
            transform.localScale = Vector3.one * 0.5f;
            tweens.Add(transform.DOScale(1f, isGeneratorSpawn ? 0.3f : 0.15f));
        }

        public void AnimateDestroy(bool isMatch, Action nearEnd, Action onComplete)
        {
            tweens.Add(transform.DOScale(0f, DestroyTime));
            Play(DestroyTime, nearEnd, onComplete);
        }

        public void ImmediateDestroy(Action nearEnd, Action onComplete)
        {
            // The piece vanishes at once. The callbacks still arrive after 0.05 seconds, with
            // nearEnd at 0.0375.
            transform.localScale = Vector3.zero;
            Play(0.05f, nearEnd, onComplete);
        }

        public void AnimateBombStageDestroy(int stage, bool isDestroy, SquarePosition bombPosition, SquarePosition position, Action nearEnd, Action onComplete)
        {
            if (isDestroy)
            {
                // Each stage delays the start by 0.05 seconds. At stage 2 the shrink starts at
                // 0.1, so nearEnd fires at 0.325 and onComplete at 0.4. The inner tweens are added
                // only when the delay ends; killing the tweens before then cancels the destroy
                // entirely.
                tweens.Add(DOVirtual.DelayedCall(0.05f * stage, () => AnimateDestroy(false, nearEnd, onComplete)));
            }
            else
            {
                // The same total time without shrinking, but nearEnd falls at three quarters of
                // that total: at stage 2 the total is 0.4 and nearEnd fires at 0.3.
                Play(0.05f * stage + DestroyTime, nearEnd, onComplete);
            }
        }

        public void AnimateFireworkDestroy(int diffCol, int diffRow, Action nearEnd, Action onComplete)
        {
            AnimateDestroy(false, nearEnd, onComplete);
        }

        public void AnimateRainbowDestroyIdle()
        {
            // An instant scale with no tween and no callback.
            transform.localScale = Vector3.one * 1.1f;
        }

        public void AnimateRainbowDestroyStop(Action nearEnd, Action onComplete)
        {
            AnimateDestroy(false, nearEnd, onComplete);
        }

        /// <summary>
        /// Moves onto the square the power-up is made on.
        /// </summary>
        public void AnimateCreatePowerUp(SquarePosition from, SquarePosition to, Action onComplete)
        {
            Vector3 target = BoardManager.Instance.SquarePositionToRealGlobalPosition(to);
            // The move is in world space toward the target square's global position. Only
            // onComplete is called, after 0.25 seconds.
            tweens.Add(transform.DOMove(target, 0.25f).OnComplete(() =>
            {
                if (onComplete != null) onComplete();
            }));
        }

        public void AnimateSpawnPowerUp(SquarePosition position, bool isFast, Action nearEnd, Action onComplete)
        {
            float time = isFast ? 0.15f : 0.35f;
            // The piece grows from 0.3 to full size, and the callbacks are timed to that growth:
            // 0.15 seconds when fast, 0.35 otherwise.
            transform.localScale = Vector3.one * 0.3f;
            tweens.Add(transform.DOScale(1f, time));
            Play(time, nearEnd, onComplete);
        }

        public void AnimateHintPrimary(SquarePosition from, SquarePosition to)
        {
            // A local offset of a tenth of the step toward the other square: from (2,2) to (3,2)
            // the piece moves 0.1 along x. Hint tweens are not undone here; ResetAnimation
            // restores the position and scale.
            Vector3 direction = new Vector3(to.col - from.col, to.row - from.row) * 0.1f;
            tweens.Add(transform.DOLocalMove(direction, 0.3f));
        }

        public void AnimateHintSecondary()
        {
            tweens.Add(transform.DOScale(1.1f, 0.3f));
        }

        public void AnimateHintTap()
        {
            tweens.Add(transform.DOScale(1.1f, 0.3f));
        }

        public void ResetAnimation()
        {
            // Tweens are killed before the transform is reset so that a running tween cannot
            // overwrite the reset values.
            KillTweens();
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }

        public void FreezeAnimation()
        {
            frozen = true;
        }

        public void ContinueIdle()
        {
            frozen = false;
        }

        public bool IsFrozen()
        {
            return frozen;
        }

        private void KillTweens()
        {
            tweens.ForEach(t => t.Kill());
            tweens.Clear();
        }

        public void Clear()
        {
            KillTweens();
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            model = null;
        }
    }
}
