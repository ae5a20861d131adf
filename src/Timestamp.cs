using System;
using UnityEngine;

/// <summary>
/// The server's clock: the time the backend gave at sign-in plus the time passed since; the device's
/// UTC clock before that.
/// </summary>
public static class Timestamp
{
    private static DateTime? _serverTime;
    private static float _receivedAt;

    public static void SetServerDateTime(DateTime? serverTime)
    {
        _serverTime = serverTime;
        _receivedAt = Time.realtimeSinceStartup;
    }

    public static DateTime GetServerDateTime()
    {
        if (!_serverTime.HasValue)
        {
            return DateTime.UtcNow;
        }

        return _serverTime.Value.AddSeconds(Time.realtimeSinceStartup - _receivedAt);
    }
}
