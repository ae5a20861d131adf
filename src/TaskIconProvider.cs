using UnityEngine;

/// <summary>
/// The scene's provider of task icons; the scene binds it, and nothing asks it for an icon yet.
/// </summary>
public class TaskIconProvider : MonoBehaviour
{
}
