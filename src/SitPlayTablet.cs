/*
 * Seated tablet animator state that can exit by timer through inherited duration logic.
 */
using UnityEngine;

public class SitPlayTablet : LoopableAnimationStateBehaviour
{

}
