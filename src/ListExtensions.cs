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

    /// <summary>
    /// Fisher-Yates in place, drawing from UnityEngine.Random so a seeded run shuffles the same way.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i];
            list[i] = list[j];
            list[j] = tmp;
        }
    }

    /// <summary>
    /// Removes and returns the element at index; throws when the index is out of range.
    /// </summary>
    public static T PopAt<T>(this List<T> list, int index)
    {
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }

    public static int ParseOrDefault(this string text, int defaultValue)
    {
        int value;
        return int.TryParse(text, out value) ? value : defaultValue;
    }
}
