using System;
using DG.Tweening;
using UnityEngine;
using Zenject;

/// <summary>
/// Base of the popups PopupManager opens: it holds the data the popup was shown with, scales in on
/// show and out on hide unless the popup overrides the animations, and closes on escape.
/// </summary>
public abstract class BasePopup : MonoBehaviour
{
    [Inject] protected PopupManager PopupManager;

    private Animator _animator;

    public Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    /// <summary>
    /// What Show was given for this popup, or null.
    /// </summary>
    public object Data { get; set; }

    /// <summary>
    /// Called by PopupManager when the popup is hidden, before its hide animation.
    /// </summary>
    public virtual void OnClose()
    {
    }

    public virtual void OnEscapePressed()
    {
        PopupManager.Hide(this);
    }

    public virtual void PlayShowAnimation(Action callback = null)
    {
        transform.localScale = Vector3.one * 0.8f;
        transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    public virtual void PlayHideAnimation(Action callback = null)
    {
        transform.DOScale(Vector3.one * 0.8f, 0.15f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }
}
