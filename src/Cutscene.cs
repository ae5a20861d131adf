using System.Collections.Generic;
using RSG;

/// <summary>
/// A cutscene being played: its commands run one after another, each once the one before has
/// completed; the promise Start gives resolves when the last completes. Pause lets the running command
/// finish but starts no further one until Resume.
/// </summary>
public class Cutscene
{
    public enum State
    {
        Idle,
        Started,
        Paused,
        Completed
    }

    public string CutSceneId;
    public List<CutsceneCommand> commandList = new List<CutsceneCommand>();

    public State CurrentState { get; private set; }

    private Promise _promise;
    private int _next;

    public IPromise Start()
    {
        _promise = new Promise();
        _next = 0;
        CurrentState = State.Started;
        RunNext();
        return _promise;
    }

    public void Pause()
    {
        if (CurrentState == State.Started)
        {
            CurrentState = State.Paused;
        }
    }

    public void Resume()
    {
        if (CurrentState != State.Paused)
        {
            return;
        }

        CurrentState = State.Started;
        if (_next == commandList.Count || commandList[_next].CurrentState != CutsceneCommand.State.Started)
        {
            RunNext();
        }
    }

    private void RunNext()
    {
        if (CurrentState != State.Started)
        {
            return;
        }

        if (_next == commandList.Count)
        {
            CurrentState = State.Completed;
            _promise.Resolve();
            return;
        }

        CutsceneCommand command = commandList[_next];
        command.Start();
        command.OnCompleted.Done(() =>
        {
            _next++;
            RunNext();
        });
    }
}
