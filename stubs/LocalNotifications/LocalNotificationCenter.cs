// Stand-in for the device's local notification service (the phone's scheduler that shows a notification at a set time, even with the game closed): it records what it is given and logs it.
using System;
using System.Collections.Generic;

namespace LocalNotifications
{
    public class ScheduledNotification
    {
        public int Id;
        public string Title;
        public string Text;
        public DateTime FireTime;
    }

    public static class LocalNotificationCenter
    {
        static readonly Dictionary<int, ScheduledNotification> _scheduled = new Dictionary<int, ScheduledNotification>();

        /// <summary>Notifications waiting to be shown, by id.</summary>
        public static IReadOnlyDictionary<int, ScheduledNotification> Scheduled => _scheduled;

        /// <summary>Schedules a notification; one with the same id is replaced.</summary>
        public static void Schedule(int id, string title, string text, DateTime fireTime)
        {
            _scheduled[id] = new ScheduledNotification { Id = id, Title = title, Text = text, FireTime = fireTime };
            UnityEngine.Debug.Log($"Notification {id} scheduled: \"{title}\" \"{text}\" in {(fireTime - DateTime.UtcNow).TotalSeconds:0} s");
        }

        public static void Cancel(int id)
        {
            _scheduled.Remove(id);
            UnityEngine.Debug.Log($"Notification {id} cancelled");
        }

        public static void CancelAll() => _scheduled.Clear();
    }
}
