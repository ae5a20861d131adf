using UnityEngine;

/// <summary>
/// The PreLoader scene's notice that the game cannot reach its servers; shown by activating it.
/// </summary>
public class NoConnectionPopup : MonoBehaviour
{
}
