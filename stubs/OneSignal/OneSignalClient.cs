// Stand-in for the OneSignal push service SDK: records the app it was started for and the notifications posted.
using System.Collections.Generic;

namespace OneSignal
{
    public static class OneSignalClient
    {
        public static string AppId { get; private set; }
        public static string GoogleProjectNumber { get; private set; }
        public static readonly List<Dictionary<string, object>> PostedNotifications = new List<Dictionary<string, object>>();

        public static void Init(string appId, string googleProjectNumber)
        {
            AppId = appId;
            GoogleProjectNumber = googleProjectNumber;
        }

        public static void PostNotification(Dictionary<string, object> notification)
        {
            PostedNotifications.Add(notification);
        }
    }
}
