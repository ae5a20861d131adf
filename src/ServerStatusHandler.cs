using System;

/// <summary>
/// Tells listeners when the backend could not be reached.
/// </summary>
public static class ServerStatusHandler
{
    public static event Action onConnectionLoss;

    public static void NotifyConnectionLoss()
    {
        onConnectionLoss?.Invoke();
    }
}
