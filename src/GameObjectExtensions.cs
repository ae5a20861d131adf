using System.Linq;
using UnityEngine;

/// <summary>
/// Orders a UI object's children back to front by their local z, so the nearest is drawn last.
/// </summary>
public static class GameObjectExtensions
{
    public static void SortChildren(this GameObject gameObject)
    {
        Transform[] children = gameObject.transform.Cast<Transform>().OrderBy(c => c.localPosition.z).ToArray();
        for (int i = 0; i < children.Length; i++)
        {
            children[i].SetSiblingIndex(i);
        }
    }
}
