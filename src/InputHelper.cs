using UnityEngine;

/// <summary>
/// The touches of this frame.
/// </summary>
public static class InputHelper
{
    public static int TouchCount
    {
        get { return Input.touchCount; }
    }

    public static Touch GetTouch(int index)
    {
        return Input.GetTouch(index);
    }

    public static Touch[] GetTouches()
    {
        return Input.touches;
    }
}
