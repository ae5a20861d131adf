using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The power-ups' animations. The art is placeholder, so an animation is its timing: its stages
    /// (the shake, the square's flash, the blast, the gravity, the end...) are called in the order the
    /// callers pass them, a step apart. A step outlasts a piece's destroy, so a later stage (such as
    /// the gravity after a bomb's rings) finds the squares of an earlier one cleared.
    /// </summary>
    public class PowerUpAnimationHelper : MonoBehaviour
    {
        public const float Step = 0.2f;

        public GameObject fireworkPrefab;

        /// <summary>
        /// Calls each stage in turn, the first at once.
        /// </summary>
        private void Stages(params Action[] stages)
        {
            for (int i = 0; i < stages.Length; i++)
            {
                Action stage = stages[i];
                if (i == 0)
                {
                    stage();
                }
                else
                {
                    DOVirtual.DelayedCall(Step * i, () => stage());
                }
            }
        }

        private static Action Shake(Action<ContainerShakeAwayParameters> shake)
        {
            return () => shake(new ContainerShakeAwayParameters());
        }

        public void AnimateBomb(SquarePosition position, Action<ContainerShakeAwayParameters> shake, Action a, Action b, Action c, Action d, Action e, Action f)
        {
            Stages(Shake(shake), a, b, c, d, e, f);
        }

        public void AnimateBombBomb(SquarePosition position, SquarePosition direction, Action<ContainerShakeAwayParameters> shake, Action<ContainerShakeAwayParameters> secondShake,
            Action a, Action b, Action c, Action d, Action e, Action f, Action g)
        {
            Stages(Shake(shake), Shake(secondShake), a, b, c, d, e, f, g);
        }

        public void AnimateComboBombFirework(SquarePosition position, SquarePosition direction, Action a, Action b, Action c, Action d, Action e)
        {
            Stages(a, b, c, d, e);
        }

        public void AnimateFireworkPowerUpEffect(DropType fireworkType, SquarePosition position)
        {
        }

        /// <summary>
        /// The firework goes off on its own square (index 0; onStart follows), then the two rockets fly out one square a
        /// step, both ways along its line (index -1, 1, -2, 2... with the direction it goes), for as far
        /// as the board reaches; the end comes after the last square. Gives the two rockets.
        /// </summary>
        public List<GameObject> AnimateFirework(DropType fireworkType, SquarePosition position, Action onStart, Action<int, int> onStep, Action onComplete)
        {
            List<GameObject> rockets = new List<GameObject> { new GameObject("FireworkLeft"), new GameObject("FireworkRight") };
            rockets.ForEach(r => r.transform.SetParent(BoardManager.Instance.animationsRoot, false));
            LevelModel level = LevelManager.Instance.currentLevel;
            int reach = Mathf.Max(level.width, level.height);
            for (int i = 0; i <= reach; i++)
            {
                int index = i;
                DOVirtual.DelayedCall(Step * index * 0.5f, () =>
                {
                    if (index == 0)
                    {
                        onStep(0, 1);
                        onStart();
                        return;
                    }
                    onStep(-index, -1);
                    onStep(index, 1);
                });
            }
            DOVirtual.DelayedCall(Step * (reach + 1) * 0.5f, () =>
            {
                rockets.ForEach(r => Destroy(r));
                onComplete();
            });
            return rockets;
        }

        public void FailFirework(GameObject firework)
        {
            firework.SetActive(false);
        }

        public void AnimateFireworkFirework(SquarePosition primaryPosition, SquarePosition secondaryPosition, Action onComplete)
        {
            Stages(() => { }, onComplete);
        }

        public void AnimatePlane(SquarePosition position, SquarePosition targetPosition, bool explode, bool isCombo, bool isBooster,
            Action<ContainerShakeAwayParameters> shake, Action a, Action b, Action c, Action d, Action onLand, bool isFast = false)
        {
            Stages(Shake(shake), a, b, c, d, onLand);
        }

        public void AnimatePlanePlane(SquarePosition position, Action<ContainerShakeAwayParameters> shake, Action a, Action b, Action c,
            Action<float, float> launch, Action onComplete)
        {
            Stages(Shake(shake), a, b, c, () => launch(Step * 2, Step * 2), onComplete);
        }

        public void AnimatePlaneTargetDestroy(SquarePosition targetPosition)
        {
        }

        public void AnimateRainbow(SquarePosition position, Action onStart, Action onComplete)
        {
            Stages(onStart, () => { }, () => { }, onComplete);
        }

        public void AnimateRainbowRainbow(SquarePosition primaryPosition, SquarePosition secondaryPosition, Action onStart, Action onComplete)
        {
            Stages(onStart, () => { }, () => { }, onComplete);
        }

        public void AnimateRainbowTrail(SquarePosition from, SquarePosition to, Action onArrive)
        {
            DOVirtual.DelayedCall(Step * 2, () => onArrive());
        }

        public void AnimateRainbowTrailFast(SquarePosition from, SquarePosition to, Action onArrive)
        {
            DOVirtual.DelayedCall(Step, () => onArrive());
        }
    }
}
