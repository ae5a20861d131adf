/*
 * Tuning values for the container shake methods: offset divisors A and B, plus the duration and
 * easing of the outward and return moves.
 */
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    public class ContainerShakeAwayParameters
    {
        public float timeDelayParameter = 10f;

        public float diffParameterA = 2.25f;
        public float diffParameterB = 2f;
        public float firstEaseTime = 0.2f;
        public Ease firstEaseType = Ease.OutBack;
        public float secondEaseTime = 0.15f;
        public Ease secondEaseType = Ease.InSine;
    }
}
