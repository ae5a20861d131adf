// Stand-in for Firebase Analytics (Firebase.Analytics): records the user id it is given.
namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static string UserId { get; private set; }

        public static void SetUserId(string userId)
        {
            UserId = userId;
        }
    }
}
