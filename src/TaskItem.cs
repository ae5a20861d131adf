using UnityEngine;

/// <summary>
/// One task row of the tasks popup.
/// </summary>
public class TaskItem : MonoBehaviour
{
}
