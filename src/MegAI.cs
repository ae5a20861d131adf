/*
 * Runs the main character's AI as a loop in which every activity ends by calling Work again. Work
 * first tries a comment on the last match-3 result, then a target the user clicked, and otherwise
 * picks an action at random. The random action is an item-less idle animation with probability
 * IdlePercentage; otherwise the character walks to a random free item or walk locator, then sits,
 * stands or waits depending on what the locator offers. A cutscene or skin selection interrupts
 * the loop by stopping movement and coroutines and releasing the locator, and the end of either
 * calls Work again. _state marks the current stage, and OnItemClick reads it to decide whether a
 * click redirects at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.localization;
using RSG;
using UnityEngine;
using UnityEngine.AI;
using FluxCore;
using FluxCore.DataGenerator;
using Zenject;
using Random = UnityEngine.Random;

[RequireComponent(typeof(CharacterControl))]
public class MegAI : CharacterAI
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private Match3ResultTracker _match3ResultTracker;
    [Inject] private GameConfigurationManager _configManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    [Inject] private DataManager _dataManager;
    [Inject] private LocalizationManager _localizationManager;
    [Inject] private MonologueManager _monologueManager;

    /// <summary>
    /// The share of random picks that become item-less idle animations: 0.5 means about half.
    /// </summary>
    [SerializeField] [Range(0f,1f)] private float IdlePercentage = 0.5f;
    /// <summary>
    /// An entry equal to "Wave" is played through Character.Wave, and any other through PlayAction
    /// for 2 seconds.
    /// </summary>
    [SerializeField] private List<string> IdleAnimations;

    private Transform _itemLocatorRoot;
    private List<MapLocatorGroupComponent> WalkLocators;
    /// <summary>
    /// A clicked target held until the next Work, which checks again whether it is reserved before
    /// using it.
    /// </summary>
    private MapLocatorGroupComponent _pendingUserTarget;

    /// <summary>
    /// Set at each step of the loop and read only in OnItemClick, where MovingATarget lets a click
    /// redirect at once.
    /// </summary>
    private State _state;
    public enum State
    {
        Nothing,
        Waiting,
        MovingATarget,
        ItemStandAction,
        ItemSitAction,
        ItemlessAction
    }
    
    private void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        base.Start();
        _itemLocatorRoot = _sceneResourceHolder.ItemRoot;
        WalkLocators = _locatorLoader.GetLocatorGroupList(1, LocatorTypeDefinitions.LocatorGroupTypes.AIMegWalkLocators);
        
        if (!cutsceneManager.IsAnyCutsceneRunning())
        {
            Work();
        }
    }

    protected override void OnSkinSelection(bool selection, bool cutscene)
    {
        if (!cutscene)
        {
            if (selection)
            {
                if (Character.IsMoving)
                {
                    Character.Stop();
                }

                StopAllCoroutines();
                RemoveCurrentLocator();
            }
            else
            {
                Work();
            }
        }
    }
    
    protected override void OnCutscene(bool started)
    {
        if (started)
        {
            Character.SpeechBalloon.Hide();
            if (Character.IsMoving)
            {
                Character.Stop();
            }

            StopAllCoroutines();
            RemoveCurrentLocator();
        }
        else
        {
            Work();
        }
    }

    protected override void OnItemClick(MapLocatorGroupComponent clickedLocator)
    {
        if (clickedLocator != null && !clickedLocator.IsReserved())
        {
            // While already walking to a target, a click redirects immediately; in any other stage
            // it waits until the current activity finishes and calls Work.
            if (_state == State.MovingATarget)
            {
                DoItemAction(clickedLocator);
            }
            else
            {
                _pendingUserTarget = clickedLocator;
            }
        }
        else
        {
            Debug.Log("clicked item has no MapLocatorGroupComponent or already taken" + clickedLocator);
        }
    }

    private void Work()
    {
        // Work refuses to start during a cutscene, and the OnCutscene end event restarts it.
        if (cutsceneManager.IsAnyCutsceneRunning())
        {
            Debug.Log(name + " started ai behaviour while cutscene running!!");
        }
        else
        {
            _state = State.Nothing;
            Match3ResultTracker.Match3Performance performance = _match3ResultTracker.GetPerformanceConclusion(true);
            // Random.Range with int arguments excludes the maximum, giving 0 to 98: the default of
            // 100 always passes, while 30 passes on rolls 0 to 29, 30 of 99. megCommented is set
            // at the end of every Work, so only the first pass after the tracker clears it can
            // comment.
            if (!_match3ResultTracker.megCommented && performance != Match3ResultTracker.Match3Performance.None &&
                Random.Range(0, 99) < _configManager.GetIntConfiguration("CommentAfterMatch3Percentage", 100))
            {
                SentenceData data = _monologueManager.GetMonologueByName(performance.ToString()).GetWeightedRandomSentence();
                // The player's name from the common data is passed to the localization call as the
                // PlayerName value of the chosen sentence.
                Character.SpeechBalloon.Show(_localizationManager.GetLocalizedString(data.Text, "PlayerName", _dataManager.GetFluxData<FluxCommonData>("Common").Name));
                // The wave's completion hides the balloon and runs Work again, which skips the
                // comment because megCommented is already true.
                Character.Wave(() =>
                {
                    Character.SpeechBalloon.Hide();
                    Work();
                });
            }
            else if (_pendingUserTarget && !_pendingUserTarget.IsReserved())
            {
                DoItemAction(_pendingUserTarget);
                _pendingUserTarget = null;
            }
            else
            {
                FindAnAction();
            }

            _match3ResultTracker.megCommented = true;
        }
    }

    private void FindAnAction()
    {
        // The float overload of Random.Range includes both ends, so an IdlePercentage of 1 still
        // lets a roll of exactly 1 choose an item action.
        float idleRoll = Random.Range(0f, 1f);
        if (idleRoll < IdlePercentage) //doing nothing
        {
            DoItemlessAction();
        }
        else
        {
            MapLocatorGroupComponent target = FindItemTarget();
            if (target)
            {
                DoItemAction(target);
            }
            else
            {
                Debug.LogError(name + " has nothing to do!");
                // With no free target the character waits one second and then calls Work again.
                StartCoroutine(WaitAction(1f));
            }
        }
    }

    private void DoItemAction(MapLocatorGroupComponent target)
    {
        _state = State.MovingATarget;
        // The target becomes the current locator, which FindItemTarget excludes so the next random
        // pick is a different spot.
        SetCurrentLocator(target);
        Transform targetTransform = target.GetMoveLocation();
        // The arrival callback runs whatever hasPath and status report, so the item action is
        // chosen even if the walk stopped short.
        Character.MoveTo(targetTransform, (hasPath, status) => { DecideItemAction(target); });
    }

    private void DecideItemAction(MapLocatorGroupComponent targetWithItem)
    {
        // Stand locators take precedence over sit locators, and sit locators over walk-only ones.
        if (targetWithItem.HasStandLocator())
        {
            StartCoroutine(ItemStandAction(targetWithItem));
        }
        else if (targetWithItem.HasSitLocator())
        {
            StartCoroutine(ItemSitAction(targetWithItem));
        }
        else if (targetWithItem.HasWalkLocator())
        {
            StartCoroutine(WaitAction(1f));
            //movelocator only
        }
        else
        {
            Debug.LogError(targetWithItem + " has no sit or stand.");
            StartCoroutine(WaitAction(1f));
        }
    }
    
    private IEnumerator ItemSitAction(MapLocatorGroupComponent targetWithItem)
    {
        _state = State.ItemSitAction;
        ItemSitMapLocator locator = targetWithItem.GetSitLocator();
        Character.Sit(locator.transform.position, locator.transform.rotation.eulerAngles);
        // A sit lasts 4 seconds, then the character stands at the pre-sit point and waits 1 more
        // second, about 5 seconds in all before Work.
        yield return new WaitForSeconds(4f);

        Character.Stand(targetWithItem.GetPreSitLocator().transform.position);
        yield return new WaitForSeconds(1f);
        Work();
    }
    
    private IEnumerator ItemStandAction(MapLocatorGroupComponent targetWithItem)
    {
        _state = State.ItemStandAction;
        Character.LookAt(targetWithItem.transform.position);
        yield return new WaitForSeconds(4f);

        Work();
    }

    private IEnumerator WaitAction(float waitTime)
    {
        _state = State.Waiting;
        yield return new WaitForSeconds(waitTime);
        Work();
    }

    private void DoItemlessAction()
    {
        _state = State.ItemlessAction;
        string animation = IdleAnimations.GetRandomElement();
        if (animation == "Wave")
        {
            Character.Wave(() => { Work(); });
        }
        else
        {
            Character.PlayAction(animation, 2f, () => { Work(); });
        }
    }
    
    private MapLocatorGroupComponent FindItemTarget()
    {
        List<MapLocatorGroupComponent> candidates = new List<MapLocatorGroupComponent>();
        // Re-read on every call so items placed under ItemRoot after Start are also candidates.
        _itemLocatorRoot = _sceneResourceHolder.ItemRoot;
        MapLocatorGroupComponent[] locators = _itemLocatorRoot.GetComponentsInChildren<MapLocatorGroupComponent>();
        candidates.AddRange(locators);
        candidates.AddRange(WalkLocators);

        // Reserved locators and the current one are dropped, so the pool can be empty even when
        // the scene has locators.
        candidates = candidates.FindAll(l => !l.IsReserved() && l != GetCurrentLocator());
        if (candidates.Count > 0)
        {
            // The int overload of Random.Range excludes Count, so the index stays within 0 to
            // Count-1.
            return candidates[Random.Range(0, candidates.Count)];
        }

        Debug.LogError("ai find target has no target");
        return null;
    }

    private void OnDestroy()
    {
        base.OnDestroy();
    }
}
