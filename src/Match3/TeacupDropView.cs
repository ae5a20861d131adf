/*
 * Drop view that rotates a single rotation root rather than every child SpriteRenderer. The root
 * is reset to identity first, so each rotation is absolute. RefreshView is inherited unchanged.
 */
using UnityEngine;

namespace Match3
{
    public class TeacupDropView : DropView
    {
        public Transform rotationRoot;

        public override void ResetSpriteRotations()
        {
            rotationRoot.localRotation = Quaternion.identity;
        }

        public override void RotateSprites(float degree)
        {
            rotationRoot.localRotation = Quaternion.identity;
            rotationRoot.Rotate(0, 0, degree);
        }

        public override void RotateSprites(Vector3 degrees)
        {
            rotationRoot.localRotation = Quaternion.identity;
            rotationRoot.Rotate(degrees);
        }
    }
}
