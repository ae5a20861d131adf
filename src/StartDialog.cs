/*
 * Starts a dialog by id and completes when the dialog manager reports the dialog's end to a
 * subscriber registered for this command.
 */
using System;
using Zenject;

public class StartDialog : CutsceneCommand
{
    public enum Params
    {
        DialogId
    }

    [Inject] private DialogManager _dialogManager;

    public string _dialogId;

    public override void Start()
    {
        base.Start();
        DialogSub subscriber = new DialogSub();
        _dialogManager.AddDelegate(subscriber);
        // The end handler is set before StartDialog is called. It removes the subscriber before
        // completing, so the subscriber is dropped once the dialog ends.
        subscriber.OnDialogEnd = () =>
        {
            _dialogManager.RemoveDelegate(subscriber);
            Complete();
        };
        _dialogManager.StartDialog(_dialogId);
    }

    public override void Complete()
    {
        base.Complete();
    }

    public override void ProcessCommandData()
    {
        _dialogId = commandData.GetParam(Params.DialogId.ToString());
    }
}

/// <summary>
/// Only DialogEnded does anything; every other callback is empty.
/// </summary>
public class DialogSub : IDialogSubscriber
{
    public Action OnDialogEnd;

    public void CancelSubscription()
    {
    }

    public void DialogEnded(Dialog dialog)
    {
        if (OnDialogEnd != null) OnDialogEnd();
    }

    public void DialogStarted(Dialog dialog)
    {
    }

    public void SpeechPassed(Speech speech)
    {
    }

    public void SpeechStarted(Speech speech)
    {
    }

    public void Subscribe()
    {
    }
}
