/*
 * Extension methods that change one axis by copying the position, editing one component and
 * assigning it back, since Vector3 is a struct.
 */
using UnityEngine;

/// <summary>
/// Sets one coordinate of a transform's position.
/// </summary>
public static class TransformExtensions
{
    public static void SetPositionX(this Transform transform, float x)
    {
        Vector3 position = transform.position;
        position.x = x;
        transform.position = position;
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }
}
