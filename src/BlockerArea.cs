using UnityEngine;

/// <summary>
/// A band of the dialog window that takes the touches meant for what lies behind the dialog.
/// </summary>
public class BlockerArea : MonoBehaviour
{
}
