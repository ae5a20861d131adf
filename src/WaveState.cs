/*
 * Empty subclass of GenericAnimationStateBehaviour; all of its behaviour comes from the base
 * class.
 */
using UnityEngine;

public class WaveState : GenericAnimationStateBehaviour {
}
