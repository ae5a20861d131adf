using UnityEngine;

/// <summary>
/// A character's profile card in the contacts tab.
/// </summary>
public class ContactBio : MonoBehaviour
{
}
