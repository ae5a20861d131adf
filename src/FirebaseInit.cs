using System.Collections;
using System.Threading.Tasks;
using Firebase;
using UnityEngine;

/// <summary>
/// Checks Firebase's dependencies when the scene starts; analytics may be used once IsReady.
/// </summary>
public class FirebaseInit : MonoBehaviour
{
    public static bool IsReady { get; private set; }

    private IEnumerator Start()
    {
        Task<DependencyStatus> check = FirebaseApp.CheckAndFixDependenciesAsync();
        yield return new WaitUntil(() => check.IsCompleted);

        IsReady = check.Result == DependencyStatus.Available;
        if (!IsReady)
            Debug.LogError("Firebase dependencies unavailable: " + check.Result);
    }
}
