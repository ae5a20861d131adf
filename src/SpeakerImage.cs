/*
 * Drives one speaker slot: its sprite, name banner, emotion icon, and the animations for entering,
 * exiting, facing front while speaking and turning back otherwise. Fill swaps the speaker, sliding
 * the old one out first when a different speaker is on screen. Activate and Deactivate set the z
 * depth, name and facing, each calling Enter first and doing the rest in Enter's callback. Whether
 * the slot counts as entered is read from the animator's current state rather than stored, and
 * each animation name gets a suffix taken from the slot's side.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SpeakerImage : BaseDialogElement
{
    public NameBanner Name;
    public Image image;
    public Image phoneImage;
    public GameObject EmotionLocater;
    private bool isFilled = false;
    private string activeSpeakerId = string.Empty;
    private string lastEmotionName = string.Empty;
    private SpeakerEmotion emotion;
    private string emotionprefabName;
    public AnimationControl animator;
    
    private const string imagePostfix = "_image";
    private const string rightPostfix = "_Right";
    
    /// <summary>
    /// True only while layer 0 is in one of the two idle states, so it is false during the enter,
    /// exit and disabled states.
    /// </summary>
    private bool isEntered => animator.animator.GetCurrentAnimatorStateInfo(0).IsName("IdleFront_Character") ||
                              animator.animator.GetCurrentAnimatorStateInfo(0).IsName("IdleBack_Character");

    public GameObject phoneBlock;
    bool isPhoneAcive = false;
    
    public void Fill(Speaker speaker, bool isPhone)
    {
        isPhoneAcive = isPhone;
        emotionprefabName = speaker.emotionPrefabName;
        // For example, with speaker A on screen and Fill(B): A plays its exit, then B's image is
        // set and B enters. If the same speaker is filled again, or nothing is entered, the image
        // is just replaced.
        if (activeSpeakerId != string.Empty && activeSpeakerId != speaker.speakerId && isEntered)
        {
            Exit(()=>
            {
                FillImage(speaker);
                Enter();
            });
        }
        else
        {
            FillImage(speaker);
        }
    }

    private void FillImage(Speaker speaker)
    {
        if (phoneBlock != null)
        {
            phoneBlock.SetActive(isPhoneAcive);
        }

        // A spriteName of "Cat" loads the bundle asset "Cat_image".
        ActiveImage.sprite = DialogManager.Instance.GetSpeakerSprite(speaker.spriteName + imagePostfix);
        ActiveImage.transform.localEulerAngles = Vector3.zero;
        // Rightin and Right slots are mirrored about Y.
        if ((int)side >= 30)
        {
            ActiveImage.transform.Rotate(0,180,0);
        }
        // Native size is applied only when the phone is off, so the phone image keeps its layout
        // size.
        if(!isPhoneAcive)
            ActiveImage.SetNativeSize();
        Name.SetText(speaker.speakerName);
        isFilled = true;
        activeSpeakerId = speaker.speakerId;
    }

    /// <summary>
    /// Reading this also toggles the main image. A Rightin or Right slot with the phone active
    /// returns phoneImage and hides the main image; every other case shows and returns the main
    /// image.
    /// </summary>
    public Image ActiveImage
    {
        get
        {
            if (isPhoneAcive && (int)side >= 30)
            {
                image.gameObject.SetActive(false);
                return phoneImage;
            }
            image.gameObject.SetActive(true);
            return image;
        }
    }

    public void Hide()
    {
        Name.Hide();
        isFilled = false;
        activeSpeakerId = string.Empty;
        Exit();
    }

    public override void Activate()
    {
        // The speaker moves to z 0.1 and the others to -0.1; the window then sorts its children by
        // z, which puts the speaker in front.
        transform.SetLocalPositionZ(0.1f);
        Name.Show();
        Enter(()=>
        {
            
            // Comparing with lastEmotionName stops a repeated Activate from recreating the same
            // emotion.
            if (!string.IsNullOrEmpty(emotionprefabName) && lastEmotionName != emotionprefabName)
            {
                DestroyEmotion();
                emotion = SpeakerEmotion.Create(emotionprefabName, this);
                emotion.Enter();
                lastEmotionName = emotionprefabName;
            }
           
            // Turns to face front unless the slot is already idle front.
            if(animator.animator.GetCurrentAnimatorStateInfo(0).IsName("IdleFront_Character"))
                ;
            else
                animator.Play("GetFront_Character", () =>
                {
                    
                });
        });
    }
    
    private void DestroyEmotion()
    {
        if (emotion != null)
        {
            // Activate calls this and then creates a new emotion at once, so when the old icon
            // finishes closing, emotion already points to the new one and lastEmotionName keeps
            // the new name. The name is cleared only when no newer emotion has replaced this one,
            // so the same emotion can appear again later.
            var closingEmotion = emotion;
            emotion.Exit(() =>
            {
                if (emotion == closingEmotion)
                    lastEmotionName = string.Empty;
            });
        }
    }
    
    public override void Deactivate()
    {
        DestroyEmotion();
        transform.SetLocalPositionZ(-0.1f);
        Name.Hide();
        // Empty slots are not brought in on deactivation.
        if (isFilled)
        {
            Enter(()=>
            {
                
                if(animator.animator.GetCurrentAnimatorStateInfo(0).IsName("IdleBack_Character"))
                    ;
                else
                    animator.Play("GetBack_Character", () =>
                    {
                        
                    });
            });
        }
    }

    public override void Enter(System.Action callback = null)
    {
        // An already idle slot runs the callback immediately instead of replaying the enter
        // animation.
        if (isEntered)
        {
            if (callback != null)
                callback.Invoke();
            return;
        }

        animator.Play("Enter_Character"+getAnimatinName(), () =>
        {
            if (callback != null)
                callback.Invoke();
        });
    }
    
    public override void Exit(System.Action callback = null)
    {
        DestroyEmotion();
        Name.Hide();
        // A slot already in its disabled state runs the callback at once; otherwise it runs the
        // callback after the exit animation.
        if (animator.animator.GetCurrentAnimatorStateInfo(0)
            .IsName("Disabled_Character" + getAnimatinName()))
        {
            if (callback != null)
                callback.Invoke();
        }
        else
            animator.Play(
                "Exit_Character"+getAnimatinName(), () =>
            {
                if (callback != null)
                    callback.Invoke();
            });
    }

    /// <summary>
    /// Maps Left to "L1", Leftin to "L2", Rightin to "R2" and Right to "R1"; for example, a Rightin
    /// slot plays "Enter_CharacterR2". Other values give an empty suffix.
    /// </summary>
    private string getAnimatinName()
    {
        string animationName = string.Empty;
        switch (side)
        {
            case Side.Left:
                animationName = "L1";
                break;
            case Side.Leftin:
                animationName = "L2";
                break;
            case Side.Rightin:
                animationName = "R2";
                break;
            case Side.Right:
                animationName = "R1";
                break;
            default:
                break;
        }

        return animationName;
    }
}
