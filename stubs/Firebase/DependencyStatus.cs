// Stand-in for the Firebase SDK (Firebase): result of the dependency check.
namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }
}
