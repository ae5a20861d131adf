// Stand-in for Fabric Crashlytics (Fabric.Crashlytics): takes the user identifier and does nothing with it.
namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void SetUserIdentifier(string identifier) { }
    }
}
