using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named stopwatches on Time.realtimeSinceStartup. A timer has one key, or a group key and a sub key;
/// durations are kept in milliseconds until Clear.
/// </summary>
public static class TimerHelper
{
    private const string Single = "";

    private static readonly Dictionary<string, Dictionary<string, float>> Starts = new Dictionary<string, Dictionary<string, float>>();
    private static readonly Dictionary<string, Dictionary<string, int>> Durations = new Dictionary<string, Dictionary<string, int>>();

    public static void StartTimer(string key)
    {
        StartTimer(key, Single);
    }

    public static void StartTimer(string key, string subKey)
    {
        if (!Starts.ContainsKey(key))
        {
            Starts[key] = new Dictionary<string, float>();
        }

        Starts[key][subKey] = Time.realtimeSinceStartup;
    }

    public static void EndTimer(string key)
    {
        EndTimer(key, Single);
    }

    /// <summary>
    /// Ignored for a timer that was not started.
    /// </summary>
    public static void EndTimer(string key, string subKey)
    {
        float start;
        if (!Starts.ContainsKey(key) || !Starts[key].TryGetValue(subKey, out start))
        {
            return;
        }

        Starts[key].Remove(subKey);
        if (!Durations.ContainsKey(key))
        {
            Durations[key] = new Dictionary<string, int>();
        }

        Durations[key][subKey] = Mathf.RoundToInt((Time.realtimeSinceStartup - start) * 1000f);
    }

    /// <summary>
    /// Every finished one-key timer as key: ms, and each listed group as key: {subKey: ms}.
    /// </summary>
    public static Dictionary<string, object> GetTimesAsExtra(List<string> groups)
    {
        var extra = new Dictionary<string, object>();
        foreach (var pair in Durations)
        {
            if (pair.Value.ContainsKey(Single))
            {
                extra[pair.Key] = pair.Value[Single];
            }
        }

        foreach (string group in groups)
        {
            Dictionary<string, int> times;
            if (Durations.TryGetValue(group, out times))
            {
                var subTimes = new Dictionary<string, object>();
                foreach (var pair in times)
                {
                    if (pair.Key != Single)
                    {
                        subTimes[pair.Key] = pair.Value;
                    }
                }

                extra[group] = subTimes;
            }
        }

        return extra;
    }

    public static void Clear()
    {
        Starts.Clear();
        Durations.Clear();
    }
}
