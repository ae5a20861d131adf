/*
 * Seated animator state. For characters that carry a CustomerAI, it runs a coroutine on the
 * character that fires a random sit-variation trigger every 5 to 29 seconds. The coroutine is
 * stopped when the state exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SitState : GenericAnimationStateBehaviour
{
    public List<string> SitVariationTriggers;
    private Coroutine _randomActionRoutine;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);
        if (Character.gameObject.GetComponent<CustomerAI>() != null)
        {
            _randomActionRoutine = Character.StartCoroutine(DoRandomSitingAction());
        }
    }

    private IEnumerator DoRandomSitingAction()
    {
        // An empty trigger list means the loop never runs and no variation is ever fired.
        while(SitVariationTriggers.Count > 0)
        {
            // Random.Range with int arguments excludes 30, so each wait is a whole 5 to 29
            // seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(5, 30));
            Animator.SetTrigger(SitVariationTriggers.GetRandomElement());
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateExit(animator, animatorStateInfo, layerIndex);
        // Stays null for non-customer characters, which never started the routine.
        if(_randomActionRoutine != null)
            Character.StopCoroutine(_randomActionRoutine);
    }
}
