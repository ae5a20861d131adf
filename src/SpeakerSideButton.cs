/*
 * Defines the four speaker sides with spaced numeric values and maps each side to a horizontal
 * anchor. Other code groups the sides by number: values above 15 choose the background's slide
 * direction, and values of 30 or more mirror speaker images and emotions.
 */
using UnityEngine;

public enum Side
{
    Left = 10,
    Leftin = 20,
    Rightin = 30,
    Right = 40
}

public static class SideExtension
{
    /// <summary>
    /// Left and Leftin give 0.1, Rightin and Right give 0.9, and any other value falls back to 0.5.
    /// </summary>
    public static float GetAnchorX(this Side _side)
    {
        float anchorX = 0.5f;
        switch (_side)
        {
            case Side.Left:
                anchorX = 0.1f;
                break;
            case Side.Leftin:
                anchorX = 0.1f;
                break;
            case Side.Rightin:
                anchorX = 0.9f;
                break;
            case Side.Right:
                anchorX = 0.9f;
                break;
            default:
                break;
        }

        return anchorX;
    }
}
