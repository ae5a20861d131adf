using System;
using UnityEngine;

/// <summary>
/// A part of the dialog window that belongs to one side: it enters and exits, and steps forward or
/// back as that side speaks or listens.
/// </summary>
public abstract class BaseDialogElement : MonoBehaviour
{
    protected const string SpritesFolderName = "Dialog/Backgrounds/";

    public Side side;

    public virtual void Enter(Action callback = null)
    {
        gameObject.SetActive(true);
        if (callback != null)
        {
            callback();
        }
    }

    public virtual void Exit(Action callback = null)
    {
        gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }

    public virtual void Activate()
    {
    }

    public virtual void Deactivate()
    {
    }
}
