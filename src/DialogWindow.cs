/*
 * Shows one speech at a time in a single shared window, which is created from a Resources prefab
 * on first use and reused afterwards. Create fills the text, background and speaker slots, wraps
 * the caller's end callback with exit animations, and calls Initiate. Show animates the text in,
 * and only then arms the Next and Skip controls. Close clears both controls before running the
 * chosen callback, so no handler from one speech survives into the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.localization;


public class DialogWindow : MonoBehaviour
{
    #region Publics
    public CanvasGroup Canvas;
    public DialogArea Speech;
    public SpeakerBackground RightBackground;
    public BlockerArea BlockerUp;
    public BlockerArea BlockerDown;
    public DialogDebugTitle DebugTitle;
    public NextElement NextButton;
    public Button SkipButton;

    private Side speakingSide;
    private Action callback;
    private Action endCallback;

    public List<SpeakerImage> speakers;
    /// <summary>
    /// Built in Awake from the speakers list, keyed by side.
    /// </summary>
    public Dictionary<Side, SpeakerImage> speakerDic = new Dictionary<Side, SpeakerImage>();
    public static DialogWindow instance;
    #endregion

    private const string _ResourcePath = "Dialog/DialogWindow";
    private int textId = 0;
    private string dialogId;

    /// <summary>
    /// A dialog whose id is in this list never gets a Skip button.
    /// </summary>
    private List<string> UnSkipables = new List<string>(){"A1_Task1Pre1", "A1_Task2Pre2", "A1_Task1Pre2", "A1_Task0", "A1_Task2Pre1"};
    /// <summary>
    /// Cached child elements; their Exit runs once, when the whole dialog ends.
    /// </summary>
    private BaseDialogElement[] Elements;

    private void Awake()
    {
        // Awake runs during Instantiate when the prefab is active, so the dictionary is ready
        // before Create uses it. Two list entries with the same side make Dictionary.Add throw.
        if (speakerDic.Count == 0)
        {
            foreach (var item in speakers)
            {
                speakerDic.Add(item.side, item);
            }
        }
    }

    public static void Create(Speech speech, string dialogId, Action callback, Action endCallback)
    {
        if (instance == null)
        {
            // Requires an object named DialogCanvas in the scene.
            instance = Instantiate(Resources.Load<DialogWindow>(DialogWindow._ResourcePath), GameObject.Find("DialogCanvas").transform);
            instance.Elements = instance.GetComponentsInChildren<BaseDialogElement>();
        }
        instance.gameObject.SetActive(true);
        
        var commonData = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
        instance.Speech.Fill(LocalizationManager.Instance.GetLocalizedString(speech.text, "PlayerName",commonData.Name,"PetName", commonData.PetName), speech.side);
        if (string.IsNullOrEmpty(speech.BackgroundName))
        {
            instance.RightBackground.Hide();
        }
        else
        {
            instance.RightBackground.Fill(speech.BackgroundName);
        }

        // Takes the second underscore-separated part of the text key as the number logged on skip;
        // for example, "Intro_12_a" gives "12". The key must contain an underscore, or the index 1
        // throws IndexOutOfRangeException.
        instance.textId = speech.text.Split('_')[1].ParseOrDefault(0);
        instance.dialogId = dialogId;
        
        // Each slot either shows this speech's speaker on its side or hides itself.
        foreach (var item in instance.speakerDic)
        {
            if (speech.speakers.ContainsKey(item.Key) && speech.speakers[item.Key] != null)
            {
                item.Value.Fill(speech.speakers[item.Key],speech.IsPhoneActive);
            }
            else
            {
                item.Value.Hide();
            }
        }

        instance.speakingSide = speech.side;

        instance.callback = null;
        instance.endCallback = null;

        instance.callback = callback;
        // The speakers start their exit at once. When the text exit finishes, the other elements
        // exit, the caller's callback runs and the window is deactivated.
        instance.endCallback = () =>
        {
            foreach (var item in instance.speakerDic)
            {
                item.Value.Exit();
            }
            instance.Speech.Exit(() =>
            {
                foreach (var item in instance.Elements)
                {
                    item.Exit();
                }
                
                endCallback();
                instance.gameObject.SetActive(false);
            });
                
        };

        // Both controls stay hidden until the text has entered, so no press can act on a
        // half-shown speech.
        instance.SkipButton.gameObject.SetActive(false);
        instance.NextButton.gameObject.SetActive(false);

        instance.Initiate();
    }

    /// <summary>
    /// Clearing the Next callback first matters because NextElement.SetCallBack appends rather than
    /// replaces.
    /// </summary>
    private void Close(Action closeCallback)
    {
        NextButton.ClearCallBack();
        NextButton.gameObject.SetActive(false);

        SkipButton.onClick.RemoveAllListeners();
        SkipButton.gameObject.SetActive(false);

        if (closeCallback != null)
            closeCallback();
    }

    private void Initiate()
    {
        Show();
    }

    private void Show()
    {
        DebugTitle.SetText(dialogId);
        RightBackground.Activate();
        Speech.Enter(() =>
        {
            NextButton.ClearCallBack();
            NextButton.gameObject.SetActive(true);
            if (callback != null)
            {
                // With a next-speech callback, Next advances to the next speech; otherwise Next
                // ends the dialog.
                NextButton.SetCallBack(() =>
                {
                    // The press advances only when EndLoading returns false; a press for which it
                    // returns true does nothing more.
                    if (!Speech.EndLoading())
                        Close(callback);
                });
            }
            else
                NextButton.SetCallBack(() =>
                {
                    if (!Speech.EndLoading())
                    {
                        Close(endCallback);
                    }
                });

            if (!UnSkipables.Contains(dialogId))
            {
                SkipButton.onClick.RemoveAllListeners();
                SkipButton.gameObject.SetActive(true);
                SkipButton.onClick.AddListener(() =>
                {
                    // A skip logs the speech's textId and then ends the whole dialog, not just
                    // this speech.
                    LogManager.Instance.logAction(200102, textId, null, null, 0, string.Empty, LogPriority.Normal);
                    Close(endCallback);
                });
            }
        });

        // The speaking side's speaker comes forward and faces front; the others step back.
        foreach (var item in speakerDic)
        {
            if (item.Key == speakingSide)
                item.Value.Activate();
            else
                item.Value.Deactivate();
        }
        // Reorders the children by the z positions that Activate and Deactivate set.
        Canvas.gameObject.SortChildren();
    }
}
