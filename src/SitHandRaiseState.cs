/*
 * Seated hand-raise animator state with no behaviour of its own.
 */
using UnityEngine;

public class SitHandRaiseState : GenericAnimationStateBehaviour
{
}
