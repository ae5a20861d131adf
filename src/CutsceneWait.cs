/*
 * Waits the given number of seconds using a DOTween sequence that holds a single interval, then
 * completes.
 */
using DG.Tweening;

public class CutsceneWait : CutsceneCommand
{
    public float _duration;

    public override void Start()
    {
        base.Start();

        DOTween.Sequence().AppendInterval(_duration).OnComplete(() => { Complete(); });
    }

    public override void Complete()
    {
        base.Complete();
    }

    public override void ProcessCommandData()
    {
        _duration = commandData.GetFloatParam("Duration");
    }
}
