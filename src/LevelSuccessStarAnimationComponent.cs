/*
 * Flies the star reward to tweenTarget: plays the Tween animator state, shows the star, moves this
 * RectTransform over duration with easeType, then hides the star and runs onComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelSuccessStarAnimationComponent : MonoBehaviour
{
    public Animator animator;

    public RectTransform tweenTarget;
    public Image starImage;
    public float duration = 1.25f;
    public Ease easeType = Ease.Linear;

    public void StartTween(Action onComplete)
    {
        animator.Play("Tween");
        starImage.gameObject.SetActive(true);
        var rectTransform = (GetComponent<RectTransform>());
        rectTransform.DOMove(tweenTarget.position, duration).SetEase(easeType).OnComplete(() =>
        {
            starImage.gameObject.SetActive(false);
            onComplete();
        });
    }
}
