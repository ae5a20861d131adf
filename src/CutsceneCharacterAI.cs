/*
 * AI for characters whose idle behaviour is a named cutscene played on a loop. CharacterManager
 * calls ProcessKeepData right after creating the instance, before Unity runs Start. That call
 * stores the cutscene name and either seats the character or places it with a Y rotation. Start
 * then loads spawn locators and calls Work, which restarts the idle cutscene each time it
 * finishes. When another cutscene starts, the idle one is paused. When that cutscene ends, the
 * character resumes idling if CharacterManager still lists it as a visitor; otherwise it walks to
 * a random spawn locator and is destroyed.
 */
using System;
using System.Collections.Generic;
using RSG;
using UnityEngine;
using UnityEngine.AI;
using FluxCore;
using FluxCore.DataGenerator;
using Zenject;

public class CutsceneCharacterAI : CharacterAI
{
    [Inject] private LocatorLoader locatorLoader;
    [Inject] private CharacterManager characterManager;
    [Inject] private CustomerManager customerManager;
    [Inject] private ExtendedQuestManager extendedQuestManager;

    /// <summary>
    /// Filled in Start, and Exit picks a random entry from it, so Exit needs Start to have run
    /// first.
    /// </summary>
    private List<MapLocatorGroupComponent> SpawnLocators;
    private string _idleCutsceneName;
    private Cutscene _cutscene;

    private void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        base.Start();
        SpawnLocators = locatorLoader.GetLocatorGroupList(1, LocatorTypeDefinitions.LocatorGroupTypes.AISpawnLocators);

        Work();
    }

    protected override void OnCutscene(bool started)
    {
        if (started)
        {
            StopIdleCutscene();
        }
        else
        {
            // The GameObject name is the key CharacterManager gave this character, so a visitor
            // removed from the manager leaves the scene here.
            if (!characterManager.IsCharacterVisiting(name))
            {
                Exit();
            }
            else
            {
                Work();
            }
        }
    }

    public void Work()
    {
        // The cutscene is looked up again on each pass, so a name set through ProcessKeepData
        // takes effect on the next Work.
        _cutscene = cutsceneManager.GetCutscene(_idleCutsceneName);
        if (_cutscene == null)
        {
            // With no cutscene found the loop simply ends and the character stays where it was
            // placed.
            Debug.LogWarning(name + " cs data is null. Standing still.");
            return;
        }

        // Each finished run calls Work again, so the idle cutscene repeats until StopIdleCutscene
        // pauses it.
        _cutscene.Start().Then(() => { Work(); });
    }

    public void StopIdleCutscene()
    {
        if (_cutscene != null) _cutscene.Pause();

        // Cleared so a second StopIdleCutscene, or one made while nothing runs, does nothing.
        _cutscene = null;
    }

    [ContextMenu("Exit")]
    private void Exit()
    {
        // A seated character stands up first so the walk to the spawn point starts from standing.
        if (GetCurrentLocator() != null && GetCurrentLocator().HasSitLocator())
        {
            Stand();
        }

        Transform target = SpawnLocators.GetRandomElement().transform;
        // The arrival callback destroys the character whatever hasPath and status report, so it is
        // removed even if the move did not reach the target.
        Character.MoveTo(target, (hasPath, status) => {
            Debug.Log(name + " finished moving to " + target + " " + hasPath + " " + status);
            characterManager.DestroyCharacter(name); });
    }

    private void Stand()
    {
        Character.Stand(GetCurrentLocator().GetSitLocator().transform.position);
    }

    public void StartFromSitting(ItemSitMapLocator locator)
    {
        // Expects the sit locator's parent to carry the MapLocatorGroupComponent, which becomes
        // the current locator.
        SetCurrentLocator(locator.transform.parent.GetComponent<MapLocatorGroupComponent>());
        Character.Sit(locator.transform.position, locator.transform.eulerAngles);
    }
    public void StartFromSitting(MapLocatorGroupComponent locatorGroup)
    {
        SetCurrentLocator(locatorGroup);
        ItemSitMapLocator targetSitLocator = locatorGroup.GetSitLocator();
        Character.Sit(targetSitLocator.transform.position, targetSitLocator.transform.eulerAngles);
    }

    /// <summary>
    /// Claims the locator group, walks to its pre-sit point, then sits on the group's sit locator
    /// and calls back, whatever the move result.
    /// </summary>
    public void MoveToLocatorForSit(ItemSitMapLocator locator, Action callback = null)
    {
        MapLocatorGroupComponent locatorGroup = locator.GetComponentInParent<MapLocatorGroupComponent>();
        SetCurrentLocator(locatorGroup);
        ItemPreSitMapLocator preSitLocator = locatorGroup.GetPreSitLocator();
        Character.MoveTo(preSitLocator.transform, (hasPath, status) =>
        {
            ItemSitMapLocator targetSitLocator = locatorGroup.GetSitLocator();
            Character.Sit(targetSitLocator.transform.position, targetSitLocator.transform.rotation.eulerAngles);
            if (callback != null) callback();
        });
    }

    public void MoveToLocatorForSit(MapLocatorGroupComponent locatorGroup, Action callback = null)
    {
        SetCurrentLocator(locatorGroup);
        ItemPreSitMapLocator preSitLocator = locatorGroup.GetPreSitLocator();
        Character.MoveTo(preSitLocator.transform, (hasPath, status) =>
        {
            ItemSitMapLocator targetSitLocator = locatorGroup.GetSitLocator();
            Character.Sit(targetSitLocator.transform.position, targetSitLocator.transform.eulerAngles);
            if(callback != null) callback();
        });
    }

    public void ProcessKeepData(CharacterKeepData data)
    {
        _idleCutsceneName = data.CutsceneName;
        // Sit locators seat the character at once, and any other locator only sets its position
        // with the stored Y rotation.
        if (data.Locator is ItemSitMapLocator)
        {
            StartFromSitting(data.Locator as ItemSitMapLocator);
        }
        else
        {
            Character.SetPosition(data.Locator.transform.position, new Vector3(0.0f, data.Rotation, 0.0f));
        }
    }

    private void OnDestroy()
    {
        base.OnDestroy();
    }
}
