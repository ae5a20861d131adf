/*
 * Cheat that schedules a test local notification. Prepare seeds delay, title, body and ticker with
 * sample values. ApplyCheat validates them and hands them to NotificationManager as key/value
 * text, using the given delay.
 */
using System;
using com.calnero.managers.cheatManager;
using UnityEngine;
using Zenject;

public class CheatNotification : BaseCheat {

    [Inject] private NotificationManager _notificationManager;
        
    public override void ApplyCheat() {

        // Does nothing until the notification manager reports that it is ready.
        if (!_notificationManager.IsReady()) {
            
            return;

        }
        
        int? delay = CheatArgumentHelper.GetIntArgument(this, "delay");
        string title = CheatArgumentHelper.GetStringArgument(this, "title");
        string body = CheatArgumentHelper.GetStringArgument(this, "body");
        string ticker = CheatArgumentHelper.GetStringArgument(this, "ticker");

        // A missing or non-positive delay, or any empty text field, throws instead of scheduling a
        // notification.
        if (!delay.HasValue || delay.Value <= 0 || string.IsNullOrEmpty(body) || string.IsNullOrEmpty(title) || string.IsNullOrEmpty(ticker)) {

            throw new ArgumentException("Parameters is not correct");

        }
        
        // The array lists each field name followed by its value.
        var notificationInfo = new NotificationInformationGeneral("InGame_Test", 
                                                                  new string[]{"title", title, "body", body, "ticker", ticker});
        _notificationManager.AddNotification(notificationInfo, delay.Value);
    }

    public override void Prepare() {

        CheatArgumentHelper.SetIntArgument(this, "delay", 5);
        CheatArgumentHelper.SetStringArgument(this, "title", "Notification Title");
        CheatArgumentHelper.SetStringArgument(this, "body", "Notification Text");
        CheatArgumentHelper.SetStringArgument(this, "ticker", "Notification Ticker");

    }
}
