/*
 * Base view for a drop: it stores the drop model, resets its own transform on refresh, and rotates
 * every child SpriteRenderer. SetDropType stores the model before it calls RefreshView, so
 * subclasses can read it there.
 */
using UnityEngine;

namespace Match3
{
    public class DropView : MonoBehaviour
    {
        protected DropModel model;

        public virtual void SetDropType(DropModel model)
        {
            this.model = model;
            RefreshView();
        }

        /// <summary>
        /// Puts the view back at its parent's origin with unit scale and no rotation.
        /// </summary>
        public virtual void RefreshView()
        {
            transform.localScale = Vector3.one;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        public virtual void ResetSpriteRotations()
        {
            SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {
                sprite.transform.localRotation = Quaternion.identity;
            }
        }

        /// <summary>
        /// Each sprite's rotation is reset before rotating, so the angle is absolute rather than
        /// added up: a call with 30 followed by a call with 45 leaves 45.
        /// </summary>
        public virtual void RotateSprites(float degree)
        {
            SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {
                sprite.transform.localRotation = Quaternion.identity;
                sprite.transform.Rotate(0, 0, degree);
            }
        }

        public virtual void RotateSprites(Vector3 degrees)
        {
            SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
            foreach (var sprite in sprites)
            {
                sprite.transform.localRotation = Quaternion.identity;
                sprite.transform.Rotate(degrees);
            }
        }
    }
}
