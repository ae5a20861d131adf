using System.Collections.Generic;

/// <summary>
/// Helpers on lists that the game's scripts call.
/// </summary>
public static class ListExtensions
{
    public static T GetRandomElement<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }

        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
