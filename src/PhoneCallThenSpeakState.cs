/*
 * Hands its Duration and FinishCallback to the PhoneSpeakingState on the same animator, so that
 * state does the timed exit and the completion callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhoneCallThenSpeakState : LoopableAnimationStateBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        PhoneSpeakingState speakState = animator.GetBehaviour<PhoneSpeakingState>();
        speakState.SetDuration(Duration);
        speakState.FinishCallback = FinishCallback;
        // Cleared so leaving the calling state does not fire the callback before the speaking part
        // has finished.
        FinishCallback = null;
    }

    protected override IEnumerator Loop()
    {
        // Overriding Loop stops the base class from setting the Stop trigger from this state even
        // when it was timed.
        yield return null;
    }
}
