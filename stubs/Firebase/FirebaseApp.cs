// Stand-in for the Firebase SDK (Firebase): the dependency check answers Status, Available unless a test sets it.
using System.Threading.Tasks;

namespace Firebase
{
    public static class FirebaseApp
    {
        public static DependencyStatus Status = DependencyStatus.Available;

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(Status);
        }
    }
}
