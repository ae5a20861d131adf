/*
 * Plays a masked screen transition whose promise resolves when it ends. Initialize must set the
 * mode and durations before StartSequence. In Hide mode, the mask shrinks from full size to zero.
 * The object is then hidden while a localized text tween plays in the container, and the promise
 * resolves when the text finishes. In Reveal mode, the mask grows from zero to full size, then the
 * promise resolves and toDestroy is destroyed. Both mask tweens use a cubic ease-in.
 */
using com.calnero.localization;
using DG.Tweening;
using FluxCore;
using UnityEngine;
using RSG;


public class SomeTimeLaterTransEffect : MonoBehaviour
{
    public enum Mode
    {
        Hide,
        Reveal
    }

    public Transform mask;
    public Transform testFocusObject;
    public Transform textTweenContainer;

    public GameObject toDestroy;

    private Transform focusObject;
    /// <summary>
    /// Without Initialize, mode is Hide, its first and zero value, and both durations are 0.
    /// </summary>
    private SomeTimeLaterTransEffect.Mode mode;
    private float transitionDuration;
    private float textTweenDuration;

    /// <summary>
    /// The full mask side length. Hide shrinks from it to zero, and Reveal grows from zero to it.
    /// </summary>
    private const float maskMaxSize = 7500;
    
    public void Initialize(Transform focus, SomeTimeLaterTransEffect.Mode mode, float transitionDuration, float textTweenDuration)
    {
        this.focusObject = focus;
        this.mode = mode;
        this.transitionDuration = transitionDuration;
        this.textTweenDuration = textTweenDuration;
    }

    public IPromise StartSequence()
    {
        if (mode == Mode.Hide)
        {
            return StartHideSequence ();
        }
        else if (mode == Mode.Reveal)
        {
            return StartRevealSequence ();
        }
        else
        {
            // Reached only for a Mode value outside Hide and Reveal, which resolves at once.
            return Promise.Resolved();
        }
    }

    void Start()
    {
    }

    private IPromise StartHideSequence()
    {
        Promise promise = new Promise ();
        RectTransform maskrect = (mask.transform).GetComponent<RectTransform>();
        // The size is set before tweening, so Hide always starts from full size whatever the
        // mask's state.
        maskrect.sizeDelta = new Vector2 (maskMaxSize, maskMaxSize);

        maskrect.DOSizeDelta(Vector2.zero, transitionDuration).SetEase(Ease.InCubic).OnComplete(() => 
        {
            // The effect object stays inactive while the text plays and is reactivated when the
            // text finishes.
            this.gameObject.SetActive (false);
            textTweenContainer.gameObject.SetActive (true);
            GameObject tweenObject = Instantiate(Resources.Load("Prefabs/Tween/SomeTimeLaterTween")) as GameObject;
            tweenObject.transform.SetParent(textTweenContainer);
            // Scale and position are reset after parenting so the prefab sits centered at scale 1
            // in the container.
            tweenObject.transform.localScale = new Vector3(1,1,1);
            tweenObject.transform.localPosition = Vector3.zero;

            TextFadeInOutTweenComponent effect = tweenObject.GetComponent<TextFadeInOutTweenComponent>();
            effect.SetTween(SingletonComponent<LocalizationManager>.Instance.GetLocalizedString("ui.tween.sometimelater"),
                textTweenDuration, () =>
                {
                    // The promise resolves only here, so callers wait for both the mask shrink and
                    // the text tween.
                    promise.Resolve();
                    this.gameObject.SetActive(true);
                    textTweenContainer.gameObject.SetActive(false);
                });


            
        });

        return promise;
    }

    private IPromise StartRevealSequence()
    {
        Promise promise = new Promise ();

        RectTransform maskrect = (mask.transform).GetComponent<RectTransform>();
        maskrect.sizeDelta = new Vector2 (0, 0);

        maskrect.DOSizeDelta(new Vector2(maskMaxSize,maskMaxSize), transitionDuration).SetEase(Ease.InCubic).OnComplete(() => 
        {
            // After the promise resolves, the object in toDestroy is destroyed.
            promise.Resolve();
            GameObject.Destroy(toDestroy);
        });

        return promise;
    }

    /// <summary>
    /// Context menu test runs that use the test focus object and 1.5 s for both durations.
    /// </summary>
    [ContextMenu("TestHide")]
    private void TestHide()
    {
        Initialize(testFocusObject, Mode.Hide, 1.5f, 1.5f);
        StartSequence();
    }    

    [ContextMenu("TestReveal")]
    private void TestReveal()
    {
        Initialize(testFocusObject, Mode.Reveal, 1.5f, 1.5f);
        StartSequence();
    }

    /// <summary>
    /// Scales a sprite so it spans the camera view. For example, an orthographic size of 5 gives a
    /// world height of 10. A 1920x1080 screen then gives a width of about 17.78, so a sprite 2 wide
    /// with fitToScreenWidth 1 gets x scale 8.89. A fit value of 0 leaves that axis at 1.
    /// </summary>
    private void ResizeSpriteToScreen(GameObject theSprite, Camera theCamera, int fitToScreenWidth, int fitToScreenHeight)
    {
        var sr = theSprite.GetComponent<SpriteRenderer>();

        theSprite.transform.localScale = new Vector3(1, 1, 1);

        var width = sr.sprite.bounds.size.x;
        var height = sr.sprite.bounds.size.y;

        var worldScreenHeight = (float)(theCamera.orthographicSize * 2.0);
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        // 2D
        // initially set your scale to 1,1,1, but revert back to your own scale if you don't want the sprite to initially resize
        // Resize to fit the screen size
        if (fitToScreenWidth != 0)
            theSprite.transform.localScale = new Vector2(worldScreenWidth / width / fitToScreenWidth, theSprite.transform.localScale.y);
        if (fitToScreenHeight != 0)
            theSprite.transform.localScale = new Vector2(theSprite.transform.localScale.x, worldScreenHeight / height / fitToScreenHeight);
    }
}
