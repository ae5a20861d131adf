/*
 * Base animator state behaviour. On entry it caches the character, item controller and animator
 * for subclasses, hides every held item and shows only RequiredItems. On exit it invokes
 * FinishCallback when one is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenericAnimationStateBehaviour : StateMachineBehaviour
{
    public List<int> RequiredItems;
    /// <summary>
    /// Assigned from outside and invoked on every exit of this state; it is not cleared here, so it
    /// fires again on a later exit unless the caller resets it.
    /// </summary>
    public Action FinishCallback;
    public string EnterParameter;
    
    protected CharacterControl Character;
    protected CharacterItemController ItemController;
    protected Animator Animator;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        Character = animator.GetComponent<CharacterControl>();
        ItemController = animator.GetComponent<CharacterItemController>();
        ItemController.HideAll();
        
        // RequiredItems must not be null, since List.ForEach is called on it directly.
        RequiredItems.ForEach(i => { ItemController.ShowItem(i); });
        Animator = animator;
    }
    
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        
        if (FinishCallback != null)
        {
            FinishCallback();
        }
    }

}
