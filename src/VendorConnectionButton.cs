using UnityEngine;

/// <summary>
/// Button that connects the player to a social vendor account.
/// </summary>
public class VendorConnectionButton : MonoBehaviour
{
}
