using UnityEngine;

/// <summary>
/// The scene's helper for UI tweens; the scene binds it, and nothing asks it for a tween yet.
/// </summary>
public class UITweenHelper : MonoBehaviour
{
}
