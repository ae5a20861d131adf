/*
 * Starts the push client with the app id and project number, then keeps one shared instance that
 * holds a lookup for translated texts and a flag saying whether posting is available.
 */
using System;
using System.Collections.Generic;
using OneSignal;

/// <summary>
/// Push notifications through OneSignal: starts the service with the translated texts and keeps
/// whether posting is available.
/// </summary>
public class PushNotificationHelper
{
    public static PushNotificationHelper Instance { get; private set; }

    public string notification_android_small_icon;
    public string notification_android_large_icon;

    private readonly Func<string, Dictionary<string, string>> _localizedStrings;
    private bool _isPostAvailable;

    private PushNotificationHelper(Func<string, Dictionary<string, string>> localizedStrings)
    {
        _localizedStrings = localizedStrings;
    }

    /// <summary>
    /// Instance stays null until this runs. Each call starts the client again and replaces Instance
    /// with a new object.
    /// </summary>
    public static void Initialize(string appId, string googleProjectNumber,
        Func<string, Dictionary<string, string>> localizedStrings)
    {
        OneSignalClient.Init(appId, googleProjectNumber);
        Instance = new PushNotificationHelper(localizedStrings);
    }

    public void SetPostAvailable(bool isAvailable)
    {
        _isPostAvailable = isAvailable;
    }
}
