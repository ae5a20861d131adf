using com.calnero.managers;

/// <summary>
/// Told by DialogManager as dialogs and their speeches start and pass.
/// </summary>
public interface IDialogSubscriber : ISubscriber
{
    void DialogStarted(Dialog dialog);
    void DialogEnded(Dialog dialog);
    void SpeechStarted(Speech speech);
    void SpeechPassed(Speech speech);
}
