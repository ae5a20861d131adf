/*
 * Abstract base for an item's visual. It keeps the serialized data that every visual shares: the
 * rest position, the object that interaction tweens move, a locator group and a list of colliders.
 * Subclasses supply the state changes, the appear and disappear transitions, the press-animation
 * hooks, selection mode and preprocessing. Properties expose the fields publicly but let only
 * subclasses replace them.
 */
using System.Collections.Generic;
using RSG;
using UnityEngine;

public abstract class ItemVisualBase : MonoBehaviour
{
    [SerializeField]
    private Vector3 _originalPosition;
    [SerializeField]
    private GameObject _interactionGameObject;
    
    [SerializeField]
    private MapLocatorGroupComponent _locatorGroup;

    [SerializeField]
    private List<Collider> _visualColliders;

    public Vector3 OriginalPosition { get { return _originalPosition; } protected set { _originalPosition = value; } }
    public GameObject InteractionGameObject { get { return _interactionGameObject; } protected set { _interactionGameObject = value; } }
    public MapLocatorGroupComponent LocatorGroup { get { return _locatorGroup; } protected set { _locatorGroup = value; } }
    public List<Collider> VisualColliders { get { return _visualColliders; } protected set { _visualColliders = value; } }


    /// <summary>
    /// Transitions return IPromise so that callers can chain work on their completion.
    /// </summary>
    public abstract IPromise SetVisualState(MapItemVisualStates visualState, bool instant);
    public abstract IPromise Appear(float index);
    public abstract IPromise Disappear(float index);

    /// <summary>
    /// Returning true makes ItemInteractionVisualHelper.OnPress skip its press tween.
    /// OnAnimationComplete runs when that tween ends.
    /// </summary>
    public abstract bool OnAnimationPrepare();
    public abstract void OnAnimationComplete();
    
    public abstract void EnterSelectionMode();
    public abstract void ExitSelectionMode();

    public abstract void PreProcess();
}
