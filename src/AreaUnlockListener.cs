using UnityEngine;

/// <summary>
/// The scene's listener for area unlocks; the scene binds it, and no area is unlocked apart yet.
/// </summary>
public class AreaUnlockListener : MonoBehaviour
{
}
