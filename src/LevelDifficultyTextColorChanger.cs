using UnityEngine;

/// <summary>
/// Colours a level text by the level's difficulty.
/// </summary>
public class LevelDifficultyTextColorChanger : MonoBehaviour
{
}
