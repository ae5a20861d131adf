/*
 * Slides a background image in from the side and out again, and scales it to show whether it is
 * active. Fill and Hide choose the sprite and record the resting x position. Enter and Exit move
 * the image between that position and a point 300 units away, while Activate and Deactivate scale
 * it between 1 and 0.8. The isFilled, isEntered and isActive flags let each method skip steps that
 * are already done.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpeakerBackground : BaseDialogElement
{
    public Image image;
    private bool isActive = false;
    private bool isEntered = false;
    private bool isFilled = false;
    /// <summary>
    /// Resting x, captured from the current position at each Fill or Hide.
    /// </summary>
    private float positionX = 0;
    private string activeSpriteName = string.Empty;
    
    public void Fill(string spriteName)
    {
        positionX = transform.position.x;
        // A slide out and back in happens only when a different sprite is on screen; otherwise the
        // sprite is swapped in place.
        if (activeSpriteName != string.Empty && activeSpriteName != spriteName && isEntered)
        {
            Exit(()=>
            {
                image.sprite = Resources.Load<Sprite>(SpritesFolderName + spriteName);
                isFilled = true;
                activeSpriteName = spriteName;
                Enter();
            });
        }
        else
        {
            image.sprite = Resources.Load<Sprite>(SpritesFolderName + spriteName);
            isFilled = true;
            activeSpriteName = spriteName;
        }
    }

    public void Hide()
    {
        isActive = false;
        isFilled = false;
        positionX = transform.position.x;
        activeSpriteName = string.Empty;
        Exit();
    }
    
    public override void Activate()
    {
        if (!isFilled)
            return;
        
        if (!isEntered)
            Enter();
        if (isActive)
            return;
        
        isActive = true;
        image.transform.DOScale(1, 0.3f);
    }

    /// <summary>
    /// When filled but not yet entered, the image slides in and is marked active, so the scale-down
    /// below still runs.
    /// </summary>
    public override void Deactivate()
    {
        if (!isEntered && isFilled)
        {
            Enter();
            isActive = true;
        }
        
        if (!isActive)
            return;
        
        image.transform.DOScale(0.8f, 0.3f).OnComplete(()=>
        {
            isActive = false;
        });
    }

    public override void Enter(System.Action callback = null)
    {
        if (isEntered)
            return;
        gameObject.SetActive(true);
        // Sides above 15 (Leftin, Rightin, Right) start 300 units to the right, and Left starts
        // 300 to the left. With positionX 100 and side Right, the image starts at 400 and slides
        // to 100.
        image.transform.SetPositionX(((int)side > 15 ? 300 : -300) + positionX);
        image.transform.DOMoveX(positionX,0.3f, false).OnComplete(() =>
        {
            isEntered = true;
        });
    }

    public override void Exit(System.Action callback = null)
    {
        // When the image is not entered, the object is only deactivated, with no slide.
        if (!isEntered)
        {
            gameObject.SetActive(false);
            return;
        }
        
        image.transform.DOMoveX(((int)side > 15 ? 300 : -300) + positionX, 0.3f, false).OnComplete(() =>
        {
            gameObject.SetActive(false);
            image.transform.SetPositionX(positionX);
            isEntered = false;
            if (callback != null)
                callback();
        });
    }
}
