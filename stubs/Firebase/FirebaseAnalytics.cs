// Stand-in for Firebase Analytics (Firebase.Analytics): takes the user id and does nothing with it.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void SetUserId(string userId) { }
    }
}
