/*
 * Loads the dialog collection and the speaker sprite bundle, then plays a dialog as a chain of
 * speech windows. StartDialog sorts a dialog's speeches by order, and ShowSpeechList shows them
 * one at a time. Each window's Next callback shows the remaining speeches, and the last window's
 * callback ends the dialog. Subscribers registered through AddDelegate receive the dialog start,
 * speech start, speech passed and dialog end events along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluxCore;
using com.calnero.managers;
using Newtonsoft.Json;
using UnityEngine;

public class DialogManager : BaseManager<DialogManager>
{
    /// <summary>
    /// Set by the ReadCollection callback during initialization; StartDialog(string) reads it, so a
    /// dialog can only start after that callback has run.
    /// </summary>
    public DialogCollection Dialogs;

    private const string CollectionPath = "Dialogues";
    /// <summary>
    /// Stays null if the bundle did not load, and then GetSpeakerSprite returns null for every
    /// name.
    /// </summary>
    private AssetBundle _speakerSpriteBundle;

    protected override bool IsPersistent
    {
        get { return false; }
    }

    protected override IEnumerator InitializeManager()
    {
        ReadCollection<DialogCollection>(CollectionPath, (c) => { Dialogs = c; });
        GetAssetBundleLocked("dialog_speaker_sprites", "DialogManager", (bundle) =>
        {
            if (bundle == null)
            {
                LogManager.sendLogErrorEvent("dialog_speaker_sprites is null");
                return;
            }
            _speakerSpriteBundle = bundle;
        });
        // Ready is signalled only once no asset request is pending, so the handlers above have had
        // their chance to store their results.
        yield return new WaitWhile(delegate () { return this.IsWaitingAnyAsset(); });
        SetManagerReady();
    }

    private event Action<Dialog> OnDialogStarted;
    private event Action<Dialog> OnDialogEnded;
    private event Action<Speech> OnSpeechPassed;
    private event Action<Speech> OnSpeechStarted;

    /// <summary>
    /// OrderBy is stable, so speeches with equal order values keep their listed order.
    /// OnDialogEnded fires from the end callback, which runs after the last speech or after a skip.
    /// </summary>
    private void StartDialog(Dialog dialog)
    {
        if (OnDialogStarted != null)
            OnDialogStarted(dialog);
        ShowSpeechList(dialog.id, dialog.speechs.OrderBy(s => s.order).ToList(), () =>
        {
            if (OnDialogEnded != null)
                OnDialogEnded(dialog);
        });
    }

    public void StartDialog(string id)
    {
        StartDialog(Dialogs.GetDialogById(id));
    }

    private void ShowSpeech(Speech sp, string dialogId, Action callback, Action endCallback)
    {
        if (OnSpeechStarted != null)
            OnSpeechStarted(sp);
        DialogWindow.Create(sp, dialogId, callback, endCallback);
    }

    /// <summary>
    /// Example with speeches a, b, c: a is shown with a callback that fires SpeechPassed(a) and
    /// recurses on [b, c]; b likewise recurses on [c]; c gets a null callback, so its Next press
    /// runs endCallback. SpeechPassed is therefore never raised for the last speech.
    /// </summary>
    private void ShowSpeechList(string id, List<Speech> list, Action endCallback)
    {
        List<Speech> remaining = new List<Speech>();
        remaining.AddRange(list);
        if (remaining.Count > 1)
        {
            // PopAt removes the first speech, so remaining holds only the speeches still to show
            // in the recursive call.
            Speech speech = remaining.PopAt(0);
            ShowSpeech(speech, id, () =>
            {
                if (OnSpeechPassed != null)
                    OnSpeechPassed(speech);
                ShowSpeechList(id, remaining, endCallback);
            },endCallback);
        }
        else
        {
            // With a null callback the window wires its Next press to endCallback, which ends the
            // dialog.
            ShowSpeech(remaining.PopAt(0), id, null, endCallback);
        }
    }

    /// <summary>
    /// The name already carries the suffix that SpeakerImage appends.
    /// </summary>
    public Sprite GetSpeakerSprite(string spriteName)
    {
        if (_speakerSpriteBundle == null)
            return null;
        return _speakerSpriteBundle.LoadAsset<Sprite>(spriteName);
    }

    /// <summary>
    /// Subscribers that are not IDialogSubscriber are ignored.
    /// </summary>
    public override void AddDelegate(ISubscriber subscriber)
    {
        if (subscriber is IDialogSubscriber)
        {
            OnDialogEnded += (subscriber as IDialogSubscriber).DialogEnded;
            OnDialogStarted += (subscriber as IDialogSubscriber).DialogStarted;
            OnSpeechPassed += (subscriber as IDialogSubscriber).SpeechPassed;
            OnSpeechStarted += (subscriber as IDialogSubscriber).SpeechStarted;
        }
    }

    /// <summary>
    /// -= removes the handlers because method-group delegates for the same instance and method
    /// compare equal.
    /// </summary>
    public override void RemoveDelegate(ISubscriber subscriber)
    {
        if (subscriber is IDialogSubscriber)
        {
            OnDialogEnded -= (subscriber as IDialogSubscriber).DialogEnded;
            OnDialogStarted -= (subscriber as IDialogSubscriber).DialogStarted;
            OnSpeechPassed -= (subscriber as IDialogSubscriber).SpeechPassed;
            OnSpeechStarted -= (subscriber as IDialogSubscriber).SpeechStarted;
        }
    }
}
