using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The speech text of the dialog window, placed toward the speaking side; the text types itself out
/// once the area has entered.
/// </summary>
public class DialogArea : MonoBehaviour
{
    private const float CharactersPerSecond = 40f;

    public Text text;

    private string _fullText = string.Empty;
    private Coroutine _typing;

    public void Fill(string value, Side side)
    {
        _fullText = value;
        text.text = string.Empty;
        RectTransform rect = (RectTransform) transform;
        rect.anchorMin = new Vector2(side.GetAnchorX(), rect.anchorMin.y);
        rect.anchorMax = new Vector2(side.GetAnchorX(), rect.anchorMax.y);
    }

    public void Enter(Action callback)
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.one * 0.8f;
        transform.DOScale(1f, 0.2f).OnComplete(() =>
        {
            _typing = StartCoroutine(Type());
            callback();
        });
    }

    public void Exit(Action callback)
    {
        EndLoading();
        transform.DOScale(0.8f, 0.2f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            callback();
        });
    }

    /// <summary>
    /// Shows the whole text at once; true when it was still typing.
    /// </summary>
    public bool EndLoading()
    {
        if (_typing == null)
        {
            return false;
        }

        StopCoroutine(_typing);
        _typing = null;
        text.text = _fullText;
        return true;
    }

    private IEnumerator Type()
    {
        float shown = 0f;
        while (shown < _fullText.Length)
        {
            shown += CharactersPerSecond * Time.deltaTime;
            text.text = _fullText.Substring(0, Mathf.Min(_fullText.Length, (int) shown));
            yield return null;
        }

        _typing = null;
    }
}
