using UnityEngine;

/// <summary>
/// One booster choice of the level enter popup.
/// </summary>
public class LevelEnterBoosterItem : MonoBehaviour
{
}
