// Stand-in for the Firebase SDK (Firebase): the dependency check answers Available.
using System.Threading.Tasks;

namespace Firebase
{
    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}
