/*
 * Walking animator state that steers the character from its NavMeshAgent each frame. It hides held
 * items and resumes the agent on entry. While the agent is enabled and running, the character
 * moves along the agent's desired velocity until it is within stopping distance, then stops. A
 * pending path is only logged; a path that ended with no arrival is logged as an error and stops
 * the character.
 */
using UnityEngine;
using UnityEngine.AI;

public class WalkState : StateMachineBehaviour
{
    public CharacterControl _character;
    public NavMeshAgent _agent;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        animator.GetComponent<CharacterItemController>().HideAll();
        _character = animator.GetComponent<CharacterControl>();
        _agent = animator.GetComponent<NavMeshAgent>();
        // Unpauses the agent on entry so a walk after an earlier stop resumes moving.
        _agent.isStopped = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        if (_agent.enabled && !_agent.isStopped)
        {
            // For example, 2.0 remaining with 0.1 stopping distance gives 1.9, which is above
            // zero, so the character keeps moving.
            if (_agent.remainingDistance - _agent.stoppingDistance > 0.0f)
            {
                _character.Move(_agent.desiredVelocity);
            }
            else if (_agent.hasPath)
            {
                _character.Stop();
                // After the first arrival the stopping distance is 0.1 and stays so for later
                // walks with this agent.
                _agent.stoppingDistance = 0.1f;
            }
            else if(_agent.pathPending)
            {
                Debug.Log(_agent + " path pending.");
            }
            else
            {
                Debug.LogError(_agent + " path terminated early.");
                _character.Stop();
            }
        }
    }
}
