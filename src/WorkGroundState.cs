/*
 * Empty subclass of LoopableAnimationStateBehaviour; all of its behaviour comes from the base
 * class.
 */
using UnityEngine;

public class WorkGroundState : LoopableAnimationStateBehaviour {
}
