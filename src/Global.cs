using System;

/// <summary>
/// Clock helpers on the server's time.
/// </summary>
public static class Global
{
    public static int GetCurrentUnixTimestamp()
    {
        return (int) (Timestamp.GetServerDateTime() - DateTime.UnixEpoch).TotalSeconds;
    }
}
