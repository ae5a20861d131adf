/*
 * Runs whatever callbacks are stored when the pointer goes down on this object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class NextElement : MonoBehaviour, IPointerDownHandler
{
    private Action callback;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (callback!=null)
            callback();
    }

    /// <summary>
    /// Appends to the stored callbacks, so without a ClearCallBack first one press would run every
    /// callback set since the last clear.
    /// </summary>
    public void SetCallBack(Action _callback)
    {
        callback += _callback;
    }

    public void ClearCallBack()
    {
        callback = null;
    }
}
