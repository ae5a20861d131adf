using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using LocalNotifications;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Schedules, moves and cancels local notifications on the device. A notification known by id
/// keeps that id on the device, so scheduling it again replaces the earlier one.
/// </summary>
public class NotificationManager : BaseManager<NotificationManager> {

    private const string TextsPath = "NotificationTexts";
    private const int FirstGeneralId = 1000;

    private Dictionary<string, Dictionary<string, string>> _texts;
    private readonly Dictionary<NotificationInformationGeneral, int> _generalIds = new Dictionary<NotificationInformationGeneral, int>();
    private int _nextGeneralId = FirstGeneralId;

    protected override bool IsUseAssetLoader {
        get { return false; }
    }

    protected override IEnumerator InitializeManager() {
        _texts = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>(TextsPath).text);
        SetManagerReady();
        yield break;
    }

    /// <summary>
    /// Shows the notification delaySeconds from now.
    /// </summary>
    public void AddNotification(NotificationInformationGeneral notification, int delaySeconds) {
        notification.ShowTime = DateTime.UtcNow.AddSeconds(delaySeconds);
        ChangeOrCreateNotification(notification);
    }

    public void ChangeOrCreateNotification(NotificationInformationGeneral notification) {
        Dictionary<string, string> texts = notification.Texts ?? _texts[notification.NotificationId + "_" + notification.NotificationIndex];
        LocalNotificationCenter.Schedule(GetDeviceId(notification), texts["title"], texts["body"], notification.ShowTime);
    }

    /// <summary>
    /// A notification never made (null) has nothing to cancel.
    /// </summary>
    public void RemoveNotification(NotificationInformationGeneral notification) {
        if (notification != null) {
            LocalNotificationCenter.Cancel(GetDeviceId(notification));
        }
    }

    private int GetDeviceId(NotificationInformationGeneral notification) {
        if (notification.NotificationId != NotificationIds.None) {
            return (int) notification.NotificationId;
        }

        int id;
        if (!_generalIds.TryGetValue(notification, out id)) {
            id = _nextGeneralId++;
            _generalIds[notification] = id;
        }
        return id;
    }
}
