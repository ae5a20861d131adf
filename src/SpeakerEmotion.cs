/*
 * Shows an emotion icon above a speaker. A fixed table maps each emotion name to a prefab kind
 * (thought bubble or mark) and a sprite index into that prefab's SpriteList. Create instantiates
 * the kind's prefab under the speaker's EmotionLocater, mirrors it for right-hand sides and sets
 * the sprite. Enter and Exit play the kind's open and close animations, and Exit destroys the icon
 * when closing ends. Each prefab is loaded from Resources on first use and kept in a static field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeakerEmotion : BaseDialogElement
{
    public AnimationControl animator;
    private static SpeakerEmotion BubbleParent;
    private static SpeakerEmotion MarkParent;
    public List<Sprite> SpriteList;
    /// <summary>
    /// Set by Create; before that it holds Bubble, the enum's zero value.
    /// </summary>
    EmotionType EmotionParent;
    public Image Item;
    private static Dictionary<string, EmotionData> EmotionsDictionary;

    /// <summary>
    /// For example, "Cheese" maps to the Bubble kind and index 1, so its sprite is SpriteList[1] of
    /// the thought bubble prefab.
    /// </summary>
    static SpeakerEmotion()
    {
        Dictionary<string, EmotionData> emotions = new Dictionary<string, EmotionData>();
        
        emotions.Add("Brownie", new EmotionData(){EmotionParent = EmotionType.Bubble, SpriteOrder = 0});
        emotions.Add("Cheese", new EmotionData(){EmotionParent = EmotionType.Bubble, SpriteOrder = 1});
        emotions.Add("Exclamation", new EmotionData(){EmotionParent = EmotionType.Mark, SpriteOrder = 0});
        emotions.Add("Hot_Cocoa", new EmotionData(){EmotionParent = EmotionType.Bubble, SpriteOrder = 2});
        emotions.Add("Question_Mark", new EmotionData(){EmotionParent = EmotionType.Mark, SpriteOrder = 1});
        emotions.Add("Singing", new EmotionData(){EmotionParent = EmotionType.Mark, SpriteOrder = 2});
        emotions.Add("Tuna_Salad", new EmotionData(){EmotionParent = EmotionType.Bubble, SpriteOrder = 3});
        emotions.Add("Glove", new EmotionData(){EmotionParent = EmotionType.Bubble, SpriteOrder = 4});
        
        EmotionsDictionary = emotions;
    }

    public static SpeakerEmotion Create(string emotionName, SpeakerImage owner)
    {
        // An emotion name missing from the table throws KeyNotFoundException.
        var emotionData = EmotionsDictionary[emotionName];
        var emotion = GameObject.Instantiate(GetEmotionParent(emotionData.EmotionParent), owner.EmotionLocater.transform);
        emotion.EmotionParent = emotionData.EmotionParent;
        emotion.transform.localEulerAngles = Vector3.zero;
        // Rightin (30) and Right (40) pass this test, and the whole icon is turned 180 degrees
        // about Y to face the other way.
        if ((int)owner.side >= 30)
        {
            emotion.transform.Rotate(0, 180, 0);
            emotion.Item.transform.Rotate(0,180,0);
        }
        if (emotion.Item != null)
        {
            emotion.Item.sprite = emotion.SpriteList[emotionData.SpriteOrder];
            // Reset and turned again for right sides. A local 180 inside a parent turned 180 nets
            // to zero, so the item sprite itself is not mirrored.
            emotion.Item.transform.localEulerAngles = Vector3.zero;
            if ((int)owner.side >= 30)
            {
                emotion.Item.transform.Rotate(0,180,0);
            }
        }
        return emotion;
    }

    /// <summary>
    /// Returns the cached prefab for a kind, loading it on first request; an unknown kind throws.
    /// </summary>
    private static SpeakerEmotion GetEmotionParent(EmotionType emotionParent)
    {
        switch (emotionParent)
        {
            case EmotionType.Bubble:
                if(BubbleParent == null)
                    BubbleParent = Resources.Load<SpeakerEmotion>("Dialog/Emotions/thinkBubble");
                return BubbleParent;
            case EmotionType.Mark:
                if(MarkParent == null)
                    MarkParent = Resources.Load<SpeakerEmotion>("Dialog/Emotions/thinkMark");
                return MarkParent;
            default:
                throw new Exception("Undefined EmotionType");
        }
    }
    
    public override void Enter(System.Action callback = null)
    {
        switch (EmotionParent)
        {
            case EmotionType.Bubble:
                // The caller's callback runs when the open animation ends.
                animator.Play("ThinkBubble_Open_Left", callback);
                break;
            case EmotionType.Mark:
                animator.Play("ThinkMark_Open", callback);
                break;
            default:
                throw new Exception("Undefined EmotionType");
        }
    }

    public override void Exit(System.Action callback = null)
    {
        switch (EmotionParent)
        {
            case EmotionType.Bubble:
                // When the close animation ends, the icon is destroyed and then the caller's
                // callback runs.
                animator.Play("ThinkBubble_Close", () =>
                {
                    Destroy(gameObject);
                    if(callback!=null)
                        callback();
                });
                break;
            case EmotionType.Mark:
                animator.Play("ThinkMark_Close", () =>
                {
                    Destroy(gameObject);
                    if(callback!=null)
                        callback();
                });
                break;
            default:
                throw new Exception("Undefined EmotionType");
        }
    }

    /// <summary>
    /// An emotion icon has no speaking or idle look, so only Enter and Exit change it.
    /// </summary>
    public override void Activate()
    {
    }

    public override void Deactivate()
    {
    }

    private enum EmotionType
    {
        Bubble,
        Mark
    }

    /// <summary>
    /// One table entry: the prefab kind and the index into that prefab's SpriteList.
    /// </summary>
    private class EmotionData
    {
        public EmotionType EmotionParent;
        public int SpriteOrder;
    }
}
