using UnityEngine;

/// <summary>
/// A named spot on the map that cutscenes and characters walk to, look at or place things on.
/// </summary>
public class MapLocator : MonoBehaviour
{
}
