using UnityEngine;

/// <summary>
/// The progress slider of a task row.
/// </summary>
public class TaskItemSlider : MonoBehaviour
{
}
