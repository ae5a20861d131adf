/*
 * Drop view that rotates only a rotation root instead of every child sprite. FireworkVertical
 * drops rest at -90 degrees about z, and all other types rest at identity.
 */
using UnityEngine;

namespace Match3
{
    public class PowerUpDropView : DropView
    {
        public Transform rotationRoot;

        public override void RefreshView()
        {
            base.RefreshView();

            switch (model.type)
            {
                case DropType.FireworkVertical:
                    rotationRoot.localRotation = Quaternion.identity;
                    rotationRoot.Rotate(0, 0, -90);
                    break;
                default:
                    rotationRoot.localRotation = Quaternion.identity;
                    break;
            }
        }
        
        /// <summary>
        /// Restores the resting angle rather than identity, so a vertical firework keeps its -90
        /// degrees.
        /// </summary>
        public override void ResetSpriteRotations()
        {
            switch (model.type)
            {
                case DropType.FireworkVertical:
                    rotationRoot.localRotation = Quaternion.identity;
                    rotationRoot.Rotate(0, 0, -90);
                    break;
                default:
                    rotationRoot.localRotation = Quaternion.identity;
                    break;
            }
        }

        /// <summary>
        /// The rotation is added on top of the resting angle: 30 on a FireworkVertical leaves -60
        /// about z.
        /// </summary>
        public override void RotateSprites(float degree)
        {
            ResetSpriteRotations();

            rotationRoot.Rotate(0, 0, degree);
        }

        public override void RotateSprites(Vector3 degrees)
        {
            ResetSpriteRotations();

            rotationRoot.Rotate(degrees);
        }
    }
}
