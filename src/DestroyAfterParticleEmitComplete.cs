using System;
using UnityEngine;

/// <summary>
/// On a one-shot particle effect: once the effect has played for its duration, tells OnComplete and
/// destroys the effect's root.
/// </summary>
public class DestroyAfterParticleEmitComplete : MonoBehaviour
{
    public Action OnComplete;

    private float _duration;

    public void SetDuration(float duration)
    {
        _duration = duration;
        CancelInvoke();
        Invoke("Finish", _duration);
    }

    private void Finish()
    {
        if (OnComplete != null)
        {
            OnComplete();
        }

        Destroy(transform.root.gameObject);
    }
}
