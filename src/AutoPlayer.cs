using Match3;
using UnityEngine;

/// <summary>
/// The match-3 scene's auto play as the cheat menu starts it: the aggressive agent plays the level.
/// </summary>
public class AutoPlayer : MonoBehaviour
{
    public void Run()
    {
        AutoPlayManager.Instance.StartAggressive();
    }
}
