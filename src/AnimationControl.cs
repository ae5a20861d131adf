using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays an animator state and calls back once it has played through or another state took over.
/// </summary>
public class AnimationControl : MonoBehaviour
{
    public Animator animator;

    public void Play(string stateName, Action callback = null)
    {
        animator.Play(stateName);
        StartCoroutine(WaitForState(stateName, callback));
    }

    private IEnumerator WaitForState(string stateName, Action callback)
    {
        do
        {
            yield return null;
        }
        while (animator.GetCurrentAnimatorStateInfo(0).IsName(stateName) && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f);

        if (callback != null)
        {
            callback();
        }
    }
}
