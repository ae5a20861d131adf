using UnityEngine;

/// <summary>
/// Base of the tabs inside tabbed popups.
/// </summary>
public abstract class BaseTab : MonoBehaviour
{
}
