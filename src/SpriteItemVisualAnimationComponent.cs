/*
 * Holds the colour that SpriteColorSetter copies and forwards AnimationCompleteEvent to its
 * helper.
 */
using UnityEngine;

public class SpriteItemVisualAnimationComponent : MonoBehaviour
{
    public Color color;
    public SpriteItemVisualAnimationHelper helper;

    [ContextMenu("AnimationCompleteEvent")]
    private void AnimationCompleteEvent()
    {
        helper.AnimationCompleteEvent();
    }
}
