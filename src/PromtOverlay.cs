using UnityEngine;

/// <summary>
/// The editor scene's overlay for prompts; the scene holds it and its installer binds it.
/// </summary>
public class PromtOverlay : MonoBehaviour
{
}
