using UnityEngine;

/// <summary>
/// Scrolls its scroll view so a chosen item is in view.
/// </summary>
public class ScrollRectEnsureVisible : MonoBehaviour
{
}
