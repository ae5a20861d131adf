/*
 * Spawns an animation prefab by name from Resources and completes when its
 * DestroyAfterParticleEmitComplete child invokes the completion delegate.
 */
using UnityEngine;

public class PlayCustomMapAnimation : CutsceneCommand
{
    public string _prefabName;
    public float _duration;

    public override void Start()
    {
        base.Start();
        GameObject animationObject = GameObject.Instantiate(Resources.Load<GameObject>($"Animations/MapItemAnimations/{_prefabName}"));
        DestroyAfterParticleEmitComplete destroyAfterParticleEmitComplete = animationObject.GetComponentInChildren<DestroyAfterParticleEmitComplete>();
        destroyAfterParticleEmitComplete.SetDuration(_duration);
        destroyAfterParticleEmitComplete.OnComplete = Complete;
    }
    
    public override void ProcessCommandData()
    {
        _prefabName = commandData.GetParam("PrefabName");
        // Duration is optional. Without it, _duration keeps its current value, which is zero on a
        // fresh instance.
        if (commandData.HasParam("Duration"))
        {
            _duration = commandData.GetFloatParam("Duration");
        }
    }
}
