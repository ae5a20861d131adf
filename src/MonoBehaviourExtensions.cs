/*
 * Both helpers start WaitThen on the given behaviour. It yields the wait, either a WaitUntil or a
 * nested routine, then calls the callback once.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutine helpers that run a callback once a wait is over.
/// </summary>
public static class MonoBehaviourExtensions
{
    public static Coroutine WaitUntilWithCallback(this MonoBehaviour behaviour, Func<bool> condition, Action callback)
    {
        return behaviour.StartCoroutine(WaitThen(new WaitUntil(condition), callback));
    }

    public static Coroutine WaitWithCallback(this MonoBehaviour behaviour, IEnumerator routine, Action callback)
    {
        return behaviour.StartCoroutine(WaitThen(routine, callback));
    }

    private static IEnumerator WaitThen(object wait, Action callback)
    {
        // If the returned coroutine is stopped or the behaviour is destroyed first, the callback
        // never runs.
        yield return wait;
        callback();
    }
}
