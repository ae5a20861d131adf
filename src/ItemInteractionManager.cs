/*
 * Turns the first touch in each frame into press, hold, drag and tap callbacks on registered
 * InteractionItemRegister objects. Update raycasts from the main camera and picks the register
 * whose visual owns the hit collider. It then runs a small state machine: OnPressedDown repeats
 * while the press is shorter than 0.25 s, after which hold start and hold callbacks fire, and the
 * hold is aborted if CheckDrag reports a drag. Sliding onto a different register ends the old one
 * and blocks input until the touch lifts. On release, a tap fires OnPressed and interactionSignal,
 * and all touch state resets. Update does nothing until Init has set the camera.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class ItemInteractionManager : SingletonComponent<ItemInteractionManager>
{
    /// <summary>
    /// Raised right after OnPressed on a tap release, carrying the tapped register.
    /// </summary>
    public Action<ItemInteractionData> interactionSignal;
    public bool IsEnabled = true;

    /// <summary>
    /// Register pressed by the current touch. It is null between touches or while the touch is on
    /// nothing registered.
    /// </summary>
    private InteractionItemRegister CurrentActive;

    private Camera _raycastCamera;
    
    private List<InteractionItemRegister> intereactionItemList = new List<InteractionItemRegister>();

    private bool _pressed;
    private bool _holdStarted;
    private bool _holdAborted;
    /// <summary>
    /// Set when the touch slides from one register to another; it blocks all handling until the
    /// touch ends.
    /// </summary>
    private bool _mouseUpRequired;
    private float _holdTime;

    private bool _dragDetected;
    private float _dragDistanceOnHold;
    /// <summary>
    /// Total movement allowed during a hold before the hold counts as a drag; Init sets it to the
    /// drag threshold plus 10.
    /// </summary>
    private float _dragDistanceThreshold;
    /// <summary>
    /// Vector3.zero means there is no previous sample, and CheckDrag then only records the
    /// position.
    /// </summary>
    private Vector3 _pastDragPosition = Vector3.zero;
    /// <summary>
    /// Screen-pixel movement per frame above which that frame counts as dragging; Init scales it.
    /// </summary>
    private float _dragThreshold = 5f;
    private bool _isPointerOverUi;

    public void Init()
    {
        // Clearing the list also drops existing registrations, so registers must call Register
        // again after Init.
        intereactionItemList.Clear();
        CurrentActive = null;
        _raycastCamera = Camera.main;

        // Scales the threshold by screen density relative to 160 dpi and never lets it fall below
        // the current value. For example, at 480 dpi it becomes 5 * 3 = 15, while a Screen.dpi of
        // 0 keeps 5.
        _dragThreshold = Mathf.Max(_dragThreshold, (int)(_dragThreshold * Screen.dpi / 160.0f));
        _dragDistanceThreshold = _dragThreshold + 10f;
    }

    private void Update()
    {
        if (!IsEnabled)
        {
            return;
        }

        if (_raycastCamera == null)
        {
            return;
        }

        ItemVisualBase hitVisual = null;
        InteractionItemRegister hitRegister = null;

        // Only touch 0 is tracked. Frames without a touch change no state, so the reset depends on
        // seeing an Ended or Canceled phase.
        if (InputHelper.TouchCount == 0)
        {
            return;
        }

        Touch touch = InputHelper.GetTouch(0);

        // A pointer over UI skips hit testing for this frame and blocks a tap on release.
        _isPointerOverUi = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId);

        if (!_isPointerOverUi && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
        {
            if (_mouseUpRequired)
            {
                return;
            }

            // Drag state is updated before the hold logic below reads it.
            CheckDrag(touch);

            Collider coll = null;

            RaycastHit hit;
            
            if (Physics.Raycast(_raycastCamera.ScreenPointToRay(touch.position), out hit))
            {
                if (hit.collider != null)
                {
                    coll = hit.collider;
                }
            }

            if (coll != null)
            {
                // The first register owning the collider wins, and lastActiveVisual keeps the hit
                // visual for later callbacks.
                foreach (InteractionItemRegister register in intereactionItemList)
                {
                    hitVisual = register.GetVisualByCollider(coll);
                    if (hitVisual != null)
                    {
                        hitRegister = register;
                        hitRegister.lastActiveVisual = hitVisual;
                        break;
                    }
                }
            }

            // Start of a press. If nothing registered was hit, CurrentActive stays null and later
            // frames come back here, so a press can begin once the touch reaches an item.
            if (CurrentActive == null)
            {
                CurrentActive = hitRegister;
                _holdTime = 0f;
                
                if (CurrentActive != null && CurrentActive.OnPressedDown != null)
                {
                    CurrentActive.OnPressedDown(hitVisual);
                }
            }
            else if (CurrentActive == hitRegister)
            {
                // Same register as before, so hold time accumulates unless a drag has already
                // aborted the hold.
                if (!_holdAborted)
                {
                    _holdTime += Time.deltaTime;
                    
                    // The hold starts once more than 0.25 s have built up, and until then
                    // OnPressedDown repeats every frame. For example, at 60 fps the 16th frame
                    // after the press (about 0.267 s) starts the hold.
                    if (_holdTime > 0.25f  && !_holdStarted)
                    {
                        _holdStarted = true;
                        if (CurrentActive.OnHoldStart != null)
                        {
                            CurrentActive.OnHoldStart(CurrentActive.lastActiveVisual);
                        }
                    }
                    else if (!_holdStarted)
                    {
                        if (CurrentActive.OnPressedDown != null)
                        {
                            CurrentActive.OnPressedDown(CurrentActive.lastActiveVisual);
                        }
                    }

                    if (_holdStarted)
                    {
                        if (!_dragDetected)
                        {
                            if (CurrentActive.OnHold != null)
                            {
                                CurrentActive.OnHold(CurrentActive.lastActiveVisual);
                            }
                        }
                        else //this moment I am sure this is a drag
                        {
                            // With _holdAborted set, no more hold or press-down callbacks fire for
                            // this touch. The release then fires neither OnHoldEnd nor OnPressed.
                            _holdStarted = false;
                            _holdTime = 0f;
                            _holdAborted = true;
                            _dragDistanceOnHold = 0f;
                            if (CurrentActive.OnHoldAborted != null)
                            {
                                CurrentActive.OnHoldAborted(CurrentActive.lastActiveVisual);
                            }
                        }
                    }
                }
            }
            else
            {
                // The touch moved to a different register or off all registers. The old register
                // ends with a null visual, and input is locked until release.
                if (_holdStarted)
                {
                    if (CurrentActive.OnHoldEnd != null)
                    {
                        CurrentActive.OnHoldEnd(null);
                    }
                }
                else
                {
                    if (CurrentActive.OnFocusLost != null)
                    {
                        CurrentActive.OnFocusLost(null);
                    }
                }

                _holdStarted = false;
                _holdTime = 0f;
                _dragDistanceOnHold = 0f;

                _mouseUpRequired = true;
                // CurrentActive becomes the newly hit register, or null.
                CurrentActive = hitRegister; 
            }
        }
        
        // Ended and Canceled are treated alike, and this block also runs when the pointer is over
        // UI.
        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
        {
            if (CurrentActive != null)
            {
                // A hold that was not aborted ends with OnHoldEnd and is never also treated as a
                // tap.
                if (_holdStarted && !_holdAborted)
                {
                    if (CurrentActive.OnHoldEnd != null)
                    {
                        CurrentActive.OnHoldEnd(CurrentActive.lastActiveVisual);
                    }
                }
                else if (!_holdAborted && !_isPointerOverUi)
                {
                    // A tap needs OnPressed to be set and no drag on the last sampled frame.
                    // interactionSignal fires only when OnPressed does.
                    if (CurrentActive.OnPressed != null && !_dragDetected)
                    {
                        CurrentActive.OnPressed(CurrentActive.lastActiveVisual);

                        if (interactionSignal != null)
                        {
                            interactionSignal(new ItemInteractionData { itemRegister = CurrentActive });
                        }
                    }
                }

                CurrentActive = null;
            }

            // The reset runs even when nothing was active, so the next touch starts clean.
            _holdStarted = false;
            _holdTime = 0f;
            _holdAborted = false;
            _dragDetected = false;
            _mouseUpRequired = false;
            _dragDistanceOnHold = 0f;
            _pastDragPosition = Vector3.zero;
        }

    }

    private void CheckDrag(Touch touch)
    {
        // The first sample is only stored. A touch exactly at the screen origin also reads as no
        // sample.
        if (_pastDragPosition == Vector3.zero)
        {
            _pastDragPosition = touch.position;
        }
        else
        {
            // This is the distance since the previous frame, not since the press. A steady move
            // below the threshold on every frame only counts as a drag once a hold is accumulating
            // distance.
            float distance = Mathf.Abs(Vector3.Distance(touch.position, _pastDragPosition));
            _pastDragPosition = touch.position;
            
            // Each frame overwrites the flag, so it clears when movement pauses, unless the hold
            // total below sets it again.
            if (distance > _dragThreshold)
            {
                _dragDetected = true;
            }
            else
            {
                _dragDetected = false;
            }

            if (_holdStarted)
            {
                // During a hold the distances add up. For example, with a threshold of 5 and a
                // limit of 15, moves of 4, 4, 4 and 4 each stay under 5 but total 16, which marks
                // a drag.
                _dragDistanceOnHold += distance;

                if (_dragDistanceOnHold > _dragDistanceThreshold)
                {
                    _dragDetected = true;
                }
            }
        }
    }

    public void Register(InteractionItemRegister register)
    {
        // A register that is already in the list is not added again.
        if (!intereactionItemList.Contains(register))
        {
            intereactionItemList.Add(register);
        }
    }

    public void UnRegister(GameObject registeredObject)
    {
    }
}

/// <summary>
/// Payload of interactionSignal that names the register which received a tap.
/// </summary>
public class ItemInteractionData
{
    public InteractionItemRegister itemRegister;
}
