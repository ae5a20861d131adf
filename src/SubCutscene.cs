/*
 * A cutscene command that runs another named cutscene's startup-capable commands instantly. Start
 * does this and then completes at once, so it never waits on the inner cutscene.
 */
using UnityEngine;
using Zenject;

public class SubCutscene : CutsceneCommand, IExecuteOnStartup
{
    [Inject]
    private CutsceneManager _cutsceneManager;

    public string SubCutsceneName;

    public override void Start()
    {
        base.Start();
        ExecuteInstant ();
        Complete ();
    }

    public override void Complete()
    {
        base.Complete();
    }

    public override void ProcessCommandData()
    {
        // The inner cutscene's name is read from the "TaskGroupId" parameter.
        SubCutsceneName = commandData.GetParam("TaskGroupId");
    }

    public void ExecuteInstant()
    {
        var cutscene = _cutsceneManager.GetCutscene (SubCutsceneName);
        if (cutscene == null || cutscene.commandList == null)
        {
            Debug.LogWarning ("Could not find subcutscene named " + SubCutsceneName);
            return;
        }

        foreach (var command in cutscene.commandList)
        {
            // Commands without IExecuteOnStartup are skipped. Each one that runs gets
            // ProcessCommandData first, because its ExecuteInstant reads the parsed fields.
            if(command is IExecuteOnStartup) {
                command.ProcessCommandData ();
                (command as IExecuteOnStartup).ExecuteInstant ();
            }
        }
    }
}
