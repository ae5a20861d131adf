/*
 * Each frame copies the colour of the SpriteItemVisualAnimationComponent on the same object to
 * every child SpriteRenderer, inactive ones included, so one animated colour tints all the
 * sprites. Renderers are gathered once in Awake, so sprites added later are not tinted.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteColorSetter : MonoBehaviour
{
    public bool isEnabled;
    public SpriteItemVisualAnimationHelper helper;
    
    private SpriteItemVisualAnimationComponent animationComponent;
    private readonly List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();

    private void Awake()
    {
        // Awake runs during AddComponent, so the animation component has to exist first.
        // AttachController adds it in that order.
        animationComponent = gameObject.GetComponent<SpriteItemVisualAnimationComponent>();
        
        SpriteRenderer[] spriteRenderersArray = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
        if (spriteRenderersArray != null && spriteRenderersArray.Length > 0)
        {
            spriteRenderers.AddRange(spriteRenderersArray);         
        }
    }

    public void SetEnable(bool isEnabled)
    {
        this.isEnabled = isEnabled;
    }

    private void Update()
    {
        if (!enabled)
        {
            return;    
        }
        
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            spriteRenderer.color = animationComponent.color;
        }
    }
}
