using UnityEngine;

/// <summary>
/// Waits the given number of frames.
/// </summary>
public class WaitForFrame : CustomYieldInstruction
{
    private readonly int _endFrame;

    public WaitForFrame(int frames)
    {
        _endFrame = Time.frameCount + frames;
    }

    public override bool keepWaiting
    {
        get { return Time.frameCount < _endFrame; }
    }
}
