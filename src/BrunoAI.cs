/*
 * Drives a non-player character through an endless loop: pick a free walk locator, walk to it, act
 * there, then pick again. Work resets the state and calls FindAnAction. DoItemAction makes the
 * target the current locator and starts the move, and the move callback hands off to
 * DecideItemAction. Each branch ends in a timed coroutine that calls Work again. Skin selection
 * and cutscenes break the loop by stopping movement and coroutines and clearing the locator, and
 * they resume it through Work when they end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(CharacterControl))]
public class BrunoAI : CharacterAI
{
    [Inject]
    private LocatorLoader _locatorLoader;
    [Inject]
    private SceneResourceHolder _sceneResourceHolder;

    Transform _itemLocatorRoot;

    List<MapLocatorGroupComponent> WalkLocators;

    MapLocatorGroupComponent _pendingUserTarget;
    State _state = State.Nothing;

    public enum State
    {
        Nothing,
        Waiting,
        MovingATarget,
        ItemStandAction,
        ItemSitAction,
        ItemlessAction
    }
    void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        base.Start();
        _itemLocatorRoot = _sceneResourceHolder.ItemRoot;
        // The walk locators are loaded once here, and FindItemTarget filters this list on every
        // pass of the loop.
        WalkLocators = _locatorLoader.GetLocatorGroupList(1, LocatorTypeDefinitions.LocatorGroupTypes.AIBrunoWalkLocators);

        // During a cutscene the loop is not started here; OnCutscene(false) starts it once the
        // cutscene ends.
        if(!cutsceneManager.IsAnyCutsceneRunning())
            Work();
    }
    public void OnUserClick(MapLocatorGroupComponent target)
    {
    }
    protected override void OnSkinSelection(bool selection, bool cutscene)
    {
        if (!cutscene)
        {
            if (selection == true)
            {
                if (Character.IsMoving)
                {
                    Character.Stop();
                }
                // Stopping coroutines cancels any pending WaitAction or ItemStandAction, whose
                // completion would otherwise call Work and restart the loop while the skin is
                // selected.
                StopAllCoroutines();
                // Clears the current locator, which FindItemTarget otherwise excludes from its
                // candidates.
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

    void Work()
    {
        // Every restart path passes through here, and timers or move callbacks can finish after a
        // cutscene has begun.
        if (cutsceneManager.IsAnyCutsceneRunning())
        {
            Debug.Log(name + " started ai behaviour while cutscene running!!");
            return;
        }

        _state = State.Nothing;
        FindAnAction();
    }
    void FindAnAction()
    {
        var itemTarget = FindItemTarget();
        if (itemTarget)
        {
            DoItemAction(itemTarget);
        }

        else
        {
            Debug.Log(name + " has nothing to do!");
            // With no target the character idles for one second and then retries through Work.
            StartCoroutine(WaitAction(1));
        }
    }
    void DoItemAction(MapLocatorGroupComponent target)
    {
        _state = State.MovingATarget;
        SetCurrentLocator(target);
        // The callback ignores hasPath and status, so the item decision runs whether or not the
        // destination was reached.
        Character.MoveTo(target.GetMoveLocation(), 
        (bool hasPath, UnityEngine.AI.NavMeshPathStatus status)=>{
            DecideItemAction(target);
        });
    }
    void DecideItemAction(MapLocatorGroupComponent targetWithItem)
    {
        if (targetWithItem.HasStandLocator())
        {
            StartCoroutine(ItemStandAction(targetWithItem));
        }
        else if(targetWithItem.HasWalkLocator())
        {
            // The integer overload of Random.Range excludes its upper bound, so the wait is a
            // whole number of seconds from 1 to 9.
            StartCoroutine(WaitAction(UnityEngine.Random.Range(1, 10)));
        }
        else
        {
            Debug.LogError(targetWithItem + " has no sit or stand.");
            StartCoroutine(WaitAction(1));
        }
    }
    IEnumerator ItemStandAction(MapLocatorGroupComponent targetWithItem)
    {
        _state = State.ItemStandAction;
        Character.LookAt(targetWithItem.transform.position);
        yield return new WaitForSeconds(4f);
        // After facing the item for four seconds the loop restarts.
        Work();
    }
    IEnumerator WaitAction(float waitTime, Action doAfter = null)
    {
        _state = State.Waiting;
        yield return new WaitForSeconds(waitTime);

        // A caller-supplied continuation replaces the default restart; every call shown passes
        // none, so Work runs.
        if (doAfter != null)
            doAfter();
        else
            Work();
    }
    void DoItemlessAction()
    {
        _state = State.ItemlessAction;
        Character.PlayAction("Speak", null, () =>
        {
            Work();
        });
    }

    MapLocatorGroupComponent FindItemTarget()
    {
        List<MapLocatorGroupComponent> candidates = new List<MapLocatorGroupComponent>(WalkLocators);
        // Reserved locators and the one currently held are dropped, so the same locator is not
        // picked twice in a row.
        candidates = candidates.FindAll(l => !l.IsReserved() && l != GetCurrentLocator());
        // Example: three candidates give Random.Range(0, 3), an index from 0 to 2. An empty list
        // returns null, which FindAnAction treats as nothing to do.
        if (candidates.Count > 0) return candidates[UnityEngine.Random.Range(0, candidates.Count)];
        else
        {
            Debug.LogError("ai find target has no target");
        }
        return null;
    }

    void OnDestroy()
    {
        base.OnDestroy();
    }
}
