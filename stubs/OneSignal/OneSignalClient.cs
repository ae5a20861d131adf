// Stand-in for the OneSignal push service SDK: takes the app it is started for and does nothing with it.
namespace OneSignal
{
    public static class OneSignalClient
    {
        public static void Init(string appId, string googleProjectNumber) { }
    }
}
