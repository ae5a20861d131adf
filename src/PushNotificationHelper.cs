using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.localization;
using OneSignal;

/// <summary>
/// Push notifications through OneSignal: starts the service and posts notifications to other players
/// in every language the texts are translated to, while posting is available.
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

    /// <summary>
    /// Posts the text of key to the players; replacements as in LocalizationManager. False when posting
    /// is not available.
    /// </summary>
    public bool PostNotification(string key, List<string> playerIds, params string[] replacements)
    {
        if (!_isPostAvailable)
            return false;

        Dictionary<string, string> contents = _localizedStrings(key)
            .ToDictionary(text => text.Key, text => LocalizationManager.Replace(text.Value, replacements));

        OneSignalClient.PostNotification(new Dictionary<string, object>
        {
            {"contents", contents},
            {"include_player_ids", playerIds},
            {"small_icon", notification_android_small_icon},
            {"large_icon", notification_android_large_icon}
        });
        return true;
    }
}
