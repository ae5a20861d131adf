// Stand-in for the OneSignal push service SDK: records the app it was started for.
namespace OneSignal
{
    public static class OneSignalClient
    {
        public static string AppId { get; private set; }
        public static string GoogleProjectNumber { get; private set; }

        public static void Init(string appId, string googleProjectNumber)
        {
            AppId = appId;
            GoogleProjectNumber = googleProjectNumber;
        }
    }
}
