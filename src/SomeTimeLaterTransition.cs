/*
 * Runs a "some time later" screen transition in hide or reveal mode and completes when the
 * effect's sequence promise resolves. Hide mode creates the effect from a prefab. Reveal mode
 * looks for an existing canvas object in the scene, and if none is found it logs an error and
 * completes at once.
 */
using UnityEngine;

public class SomeTimeLaterTransition : CutsceneCommand
{
    public bool _isHideMode;
    /// <summary>
    /// These defaults are replaced on every Start, because ProcessCommandData reads both durations
    /// unconditionally.
    /// </summary>
    public float _transitionDuration = 1.5f;
    public float _textDuration = 2f;

    public enum Params
    {
        IsHideMode,
        TransitionDuration,
        TextDuration
    }
    
    public override void Start()
    {
        base.Start();

        if (_isHideMode)
        {
            GameObject someTimeLater = Object.Instantiate(Resources.Load("Prefabs/TransitionEffect/SomeTimeLater")) as GameObject;
            var effect = someTimeLater.GetComponentInChildren<SomeTimeLaterTransEffect>();
            effect.Initialize(Camera.main.transform,
                SomeTimeLaterTransEffect.Mode.Hide, _transitionDuration, _textDuration);
            effect.StartSequence().Then(() => { Complete(); });
        }
        else
        {
            // GameObject.Find returns null when no active object has this name, and the effect is
            // then null too.
            GameObject someTimeLaterCanvas = GameObject.Find("SomeTimeLaterCanvas");
            var effect = someTimeLaterCanvas != null ? someTimeLaterCanvas.GetComponentInChildren<SomeTimeLaterTransEffect>(true) : null;

            if (effect != null)
            {
                effect.Initialize(Camera.main.transform,
                    SomeTimeLaterTransEffect.Mode.Reveal, _transitionDuration, _textDuration);
                effect.StartSequence().Then(() => { Complete(); });
            }
            else
            {
                Debug.LogError("SomeTimeLaterTransEffect not found");
                // Completing even without the effect resolves OnCompleted, so nothing waits on a
                // promise that would never be resolved.
                Complete();
            }
        }
    }

    public override void ProcessCommandData()
    {
        _transitionDuration = commandData.GetFloatParam(Params.TransitionDuration.ToString());
        _textDuration = commandData.GetFloatParam(Params.TextDuration.ToString());
        _isHideMode = commandData.GetBoolParam(Params.IsHideMode.ToString());
    }
}
