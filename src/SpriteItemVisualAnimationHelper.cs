/*
 * Plays Tip, Appear and Disappear animations on a SpriteItemVisual by temporarily reparenting its
 * sprites under a new object. That object carries an Animator, an animation component and, except
 * for Tip, a colour setter. AttachController builds it around a child named Container or, when
 * there is none, around the visual's sprite renderers. AnimationCompleteEvent undoes the setup,
 * resolves animPromise and destroys the helper itself. Every public animation returns the same
 * animPromise, so each helper serves one animation.
 */
using DG.Tweening;
using RSG;
using UnityEngine;

public class SpriteItemVisualAnimationHelper : MonoBehaviour
{
    /// <summary>
    /// Only AnimationCompleteEvent resolves this promise, and that same call destroys the helper.
    /// </summary>
    public Promise animPromise = new Promise();

    private SpriteItemVisual spriteItemVisual;
    private Transform container;
    private Transform containerParent;
    private Animator animator;
    private SpriteColorSetter spriteColorSetter;
    private SpriteItemVisualAnimationComponent animationComponent;

    private void Awake()
    {
        spriteItemVisual = gameObject.GetComponent<SpriteItemVisual>();
        // Whether Container exists decides which reparenting path AttachController and
        // AnimationCompleteEvent take.
        container = transform.Find("Container");
    }

    /// <summary>
    /// The lazy lookup covers calls that happen before Awake has run.
    /// </summary>
    private SpriteItemVisual GetSpriteItemVisual()
    {
        if (spriteItemVisual == null)
        {
            spriteItemVisual = GetComponent<SpriteItemVisual>();
        }

        return spriteItemVisual;
    }

    /// <summary>
    /// Independent of animPromise, this resolves a fresh promise after the given time through a
    /// DOTween interval.
    /// </summary>
    public IPromise WaitFor(float time)
    {
        Promise promise = new Promise();
        
        DG.Tweening.DOTween.Sequence().AppendInterval(time).OnComplete(() =>
        {
            promise.Resolve();
        });

        return promise;
    }

    [ContextMenu("AnimationCompleteEvent")]
    public void AnimationCompleteEvent()
    {
        // Teardown mirrors AttachController. The added components are destroyed, then the sprites
        // or Container return to containerParent before the temporary object is destroyed, so they
        // outlive it.
        Destroy(animator);
        Destroy(spriteColorSetter);
        Destroy(animationComponent);

        if (container != null)
        {
            // Container's parent at this point is the temporary object created by
            // AttachController.
            Transform animObject = container.parent;
            container.SetParent(containerParent);
            Destroy(animObject.gameObject);
        }
        else
        {
            // Without Container, the sprites' current parent is the temporary object, and the
            // first renderer is used to find it.
            Transform animObject = GetSpriteItemVisual().SpriteRenderers[0].transform.parent;
            
            foreach (SpriteRenderer spriteRenderer in GetSpriteItemVisual().SpriteRenderers)
            {
                spriteRenderer.transform.SetParent(containerParent);
            }
            
            Destroy(animObject.gameObject);
        }
        
        // Resolving here lets callers continue once the animation has finished.
        animPromise.Resolve();
        Destroy(this);
    }

    private enum AnimType
    {
        Tip,
        Appear,
        Disappear
    }
    
    [ContextMenu("Tip")]
    public IPromise Tip()
    {
        Animator animation = AttachController(AnimType.Tip);
        animation.Play("TipAnimation");
        
        return animPromise;
    }

    [ContextMenu("Appear")]
    public IPromise Appear()
    {
        Animator animation = AttachController(AnimType.Appear);
        FluxCore.SingletonComponent<com.calnero.sounds.SoundManager>.Instance.PlaySound("7", false);
        animation.Play("AppearAnimation");
        
        return animPromise;
    }

    [ContextMenu("Disappear")]
    public IPromise Disappear()
    {
        Animator animation = AttachController(AnimType.Disappear);
        animation.Play("DisappearAnimation");
        
        return animPromise;
    }

    private Animator AttachController(AnimType animType)
    {
        if (container == null)
        {
            // containerParent comes from the first renderer, so on completion every renderer goes
            // back to that renderer's parent.
            var spriteRenderer = GetSpriteItemVisual().SpriteRenderers[0];
            containerParent = spriteRenderer.transform.parent;
            
            GameObject animObject = new GameObject();
            animObject.transform.SetParent(transform);
            // The temporary object sits at the item's local origin, so the sprites keep their
            // positions when reparented.
            animObject.transform.localPosition = Vector3.zero;

            foreach (SpriteRenderer sr in GetSpriteItemVisual().SpriteRenderers)
            {
                sr.transform.SetParent(animObject.transform);
            }
            
            animationComponent = animObject.gameObject.AddComponent<SpriteItemVisualAnimationComponent>();
            
            // Tip gets no SpriteColorSetter, so its animation does not drive the sprite colours.
            if (animType != AnimType.Tip)
            {
                spriteColorSetter = animObject.gameObject.AddComponent<SpriteColorSetter>();
            }

            animator = animObject.AddComponent<Animator>();
            // Both paths load the same controller, and the state played (TipAnimation,
            // AppearAnimation or DisappearAnimation) picks the animation.
            animator.runtimeAnimatorController = Resources.Load("Animations/MapItemAnimations/itemAnimController") as RuntimeAnimatorController;
        }
        else
        {
            containerParent = container.transform.parent;
            GameObject animObject = new GameObject();
            animObject.transform.SetParent(transform);
            animObject.transform.localPosition = Vector3.zero;
            
            // Only the Container path rotates the temporary object, by 30 and -45 degrees.
            animObject.transform.Rotate(new Vector3(30f, -45f, 0f));

            container.transform.SetParent(animObject.transform);
            
            animationComponent = animObject.gameObject.AddComponent<SpriteItemVisualAnimationComponent>();
            
            if (animType != AnimType.Tip)
            {
                spriteColorSetter = animObject.gameObject.AddComponent<SpriteColorSetter>();
            }
            
            animator = animObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = Resources.Load("Animations/MapItemAnimations/itemAnimController") as RuntimeAnimatorController;
        }

        // The colour setter exists only for non-Tip types, so this guard matches the condition
        // under which it was created.
        if (animType != AnimType.Tip)
        {
            spriteColorSetter.helper = this;
        }
        
        // The link back lets AnimationCompleteEvent on the component reach this helper.
        animationComponent.helper = this;

        return animator;
    }
}
