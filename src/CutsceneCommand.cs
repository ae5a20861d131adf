using System;
using System.Diagnostics;
using RSG;
using UnityEngine;
using Zenject;
using Debug=UnityEngine.Debug;
using Object=UnityEngine.Object;

public class CutsceneCommand
{
    public string cutsceneName;
    public CutsceneCommandData commandData;

    public State CurrentState;
    public Promise OnCompleted;

    public CutsceneCommand(CutsceneCommandData commandData)
    {
        this.commandData = commandData;
    }

    public CutsceneCommand()
    {
    }

    public enum State
    {
        Idle,
        Started,
        Completed,
        Inited
    }

    /// <summary>
    /// Start is called before execution
    /// </summary>
    public virtual void Start()
    {
        // ProcessCommandData runs before the state and promise are set, so a parameter parse
        // failure throws with CurrentState still at its previous value and OnCompleted unset.
        ProcessCommandData();
        CurrentState = State.Started;
        // A fresh promise per start; anything that chained on the previous OnCompleted is not
        // carried over.
        OnCompleted = new Promise();
    }

    /// <summary>
    /// When the command is done executing
    /// </summary>
    public virtual void Complete()
    {
        CurrentState = State.Completed;
        // Complete must follow Start: OnCompleted is created only in Start, and resolving the same
        // promise twice would throw.
        OnCompleted.Resolve();
    }

    /// <summary>
    /// Can be called to process any extra information about command that is set from CommandData
    /// </summary>
    public virtual void ProcessCommandData()
    {
    }


    [Conditional("UNITY_EDITOR"), Conditional("DEVELOPMENT_BUILD")]
    private void LogState(string mode)
    {
        Debug.LogFormat("Command {0} {1} for cutscene {2}", mode, GetType(), cutsceneName);
    }

    public class Factory : Factory<string, CutsceneCommand>
    {
        [Inject] private DiContainer _container;

        public CutsceneCommand Create(string type)
        {
            // The type name must be resolvable by Type.GetType and bound in the container;
            // otherwise the lookup fails or the cast yields null.
            return _container.Resolve(Type.GetType(type)) as CutsceneCommand;
        }
    }
}
