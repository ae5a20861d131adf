using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a text that fades in, stays, and fades out over the given duration, then calls back.
/// </summary>
public class TextFadeInOutTweenComponent : MonoBehaviour
{
    public Text text;

    public void SetTween(string value, float duration, Action onComplete)
    {
        text.text = value;
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0f);
        DOTween.Sequence()
            .Append(text.DOFade(1f, duration / 4f))
            .AppendInterval(duration / 2f)
            .Append(text.DOFade(0f, duration / 4f))
            .OnComplete(() =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            });
    }
}
