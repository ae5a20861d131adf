using UnityEngine;

/// <summary>
/// One tip entry of the cookbook.
/// </summary>
public class CookbookTip : MonoBehaviour
{
}
