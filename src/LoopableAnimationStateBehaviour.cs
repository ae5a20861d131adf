/*
 * Adds an optional timed exit to the generic state. Calling SetDuration before the state is
 * entered arms a timer. On entry, a coroutine on the character waits Duration seconds and then
 * sets the "Stop" trigger. Exit sets the trigger at once when untimed; when timed, it cancels the
 * timer without setting the trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoopableAnimationStateBehaviour : GenericAnimationStateBehaviour
{
    public float Duration;
    protected bool _timed = false;

    private string ExitParameter = "Stop";
    private Coroutine _routine;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        if (_timed)
        {
            // The coroutine runs on the character's MonoBehaviour because a StateMachineBehaviour
            // cannot start coroutines itself.
            _routine = Character.StartCoroutine(Loop());
        }
    }

    public void SetDuration(float duration)
    {
        Duration = duration;
        // Arming is one-shot: Loop and Exit reset _timed, so each timed entry needs its own
        // SetDuration call.
        _timed = true;
    }

    protected virtual IEnumerator Loop()
    {
        yield return new WaitForSeconds(Duration);
        Debug.Log(Character + " timed animation finish.");
        Animator.SetTrigger(ExitParameter);
        _timed = false;
    }

    public void Exit()
    {
        if (!_timed)
        {
            Animator.SetTrigger(ExitParameter);
        }
        else
        {
            // A cancelled timed run does not set the Stop trigger, so the animator stays in this
            // state until something else moves it on.
            Character.StopCoroutine(_routine);
            Debug.Log("You canceled a timed animation.");
        }

        _timed = false;
    }
}
