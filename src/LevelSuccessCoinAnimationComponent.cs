/*
 * Flies one coin to tweenTarget: plays the Tween animator state, shows the coin, moves this
 * RectTransform over duration with DOTween, then hides the coin and calls onComplete, which must
 * not be null.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelSuccessCoinAnimationComponent : MonoBehaviour
{
    public Animator animator;

    public RectTransform tweenTarget;
    public Image coinImage;
    public float duration = 1.25f;
    public Ease easeType = Ease.Linear;

    public void StartTween(Action onComplete)
    {
        animator.Play("Tween");
        coinImage.gameObject.SetActive(true);
        var rectTransform = (GetComponent<RectTransform>());
        rectTransform.DOMove(tweenTarget.position, duration).SetEase(easeType).OnComplete(() =>
        {
            coinImage.gameObject.SetActive(false);
            onComplete();
        });
    }
}
