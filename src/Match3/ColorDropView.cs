/*
 * Drop view that, on each refresh, picks the body sprite and the glow sprite for a colored drop
 * from its model's type. Colors 1 to 5 come from the sprite and glow arrays returned by
 * DebugManager, indexed 0 to 4. Color6 comes from fields on DropManager.
 */
using UnityEngine;

namespace Match3
{
    public class ColorDropView : DropView
    {
        public SpriteRenderer dropSpriteRenderer;
        public SpriteRenderer dropGlowSpriteRenderer;

        /// <summary>
        /// The base call runs first so the transform is reset before the sprites change. The model
        /// must already be set, as SetDropType does before it calls this.
        /// </summary>
        public override void RefreshView()
        {
            base.RefreshView();

            switch (model.type)
            {
                // Color1 maps to index 0, Color2 to index 1 and so on, so a Color5 drop needs
                // arrays of at least five entries.
                case DropType.Color1: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[0]; break;
                case DropType.Color2: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[1]; break;
                case DropType.Color3: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[2]; break;
                case DropType.Color4: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[3]; break;
                case DropType.Color5: dropSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewSprites()[4]; break;
                case DropType.Color6: dropSpriteRenderer.sprite = DropManager.Instance.dropColor6; break;
                // Any other drop type leaves the current sprite as it was.
                default: break;
            }

            switch (model.type)
            {
                case DropType.Color1: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[0]; break;
                case DropType.Color2: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[1]; break;
                case DropType.Color3: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[2]; break;
                case DropType.Color4: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[3]; break;
                case DropType.Color5: dropGlowSpriteRenderer.sprite = DebugManager.Instance.GetSelectedDropViewGlows()[4]; break;
                case DropType.Color6: dropGlowSpriteRenderer.sprite = DropManager.Instance.dropGlowColor6; break;
                default: break;
            }
        }
    }
}
