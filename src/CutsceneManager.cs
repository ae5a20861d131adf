/*
 * Reads the cutscene data collection asset and builds playable cutscenes from it. Each command
 * data entry becomes a command created by name through the injected factory. Only one cutscene is
 * held in currentCutscene at a time. When it starts, the manager fires the cutscene signal with
 * true and turns item interaction off. When its promise resolves, it clears the slot, fires false
 * and turns interaction back on. Pause and resume act only on the held cutscene and only in the
 * matching state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calnero.managers;
using Zenject;
using System.Linq;
using RSG;

public class CutsceneManager : BaseManager<CutsceneManager>
{
    [Inject]
    private CutsceneCommand.Factory _cutsceneCommandFactory;

    [Inject]
    private CutsceneSignal _cutsceneSignal;

    [Inject]
    private ItemInteractionManager _itemInteractionManager;

    public Cutscene currentCutscene;
    private CutsceneDataCollection cutsceneDataCollection;

    override protected IEnumerator InitializeManager()
    {
        ReadCollection<CutsceneDataCollection> ("Cutscenes", collection => 
        {
            this.cutsceneDataCollection = collection;
        });

        // The manager is marked ready only after IsWaitingAnyAsset turns false, so lookups should
        // wait for readiness.
        yield return new WaitWhile(IsWaitingAnyAsset);
        SetManagerReady();
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }

    public List<CutsceneData> GetCutsceneDataList()
    {
        return cutsceneDataCollection.Cutscenes;
    }

    public CutsceneData GetCutsceneDataByName(string cutsceneName)
    {
        // Returns null when no name matches. With duplicate names, the first record wins.
        return cutsceneDataCollection.Cutscenes.FirstOrDefault(cs => cs.name == cutsceneName);
    }

    public Cutscene GetCutscene(string cutsceneName)
    {
        CutsceneData data = GetCutsceneDataByName (cutsceneName);

        Cutscene cutscene = null;
        if (data != null)
        {
            cutscene = new Cutscene ();
            cutscene.CutSceneId = data.name;
            foreach (var commandData in data.data)
            {
                // Commands keep the order of the data list. Each one is created from its command
                // name, then given its data and the owning cutscene name.
                CutsceneCommand command = _cutsceneCommandFactory.Create (commandData.commandName);
                command.commandData = commandData;
                command.cutsceneName = cutsceneName;
                cutscene.commandList.Add (command);
            }
        }

        return cutscene;
    }

    public Cutscene GetCutscene(CutsceneData cutsceneData)
    {
        Cutscene cutscene = null;
        if (cutsceneData != null)
        {
            cutscene = new Cutscene ();
            cutscene.CutSceneId = cutsceneData.name;
            foreach (var commandData in cutsceneData.data)
            {
                CutsceneCommand command = _cutsceneCommandFactory.Create (commandData.commandName);
                command.commandData = commandData;
                command.cutsceneName = cutsceneData.name;
                cutscene.commandList.Add (command);
            }
        }

        return cutscene;
    }

    public IPromise PlayCutsceneByName(string cutsceneName)
    {
        var cutscene = GetCutscene (cutsceneName);
        if (cutscene != null)
        {
            SetCutScene(cutscene);
            return StartCutscene ();
        }
        else
        {
            Debug.LogWarning("Could'nt find cutscene named:" + cutsceneName);
            // An unknown name logs a warning and returns an already resolved promise, so callers'
            // Then callbacks still run.
            return Promise.Resolved ();
        }
    }

    public IPromise PlayCutSceneByData(CutsceneData cutsceneData)
    {
        var cs = GetCutscene (cutsceneData);
        SetCutScene (cs);
        return StartCutscene ();
    }

    public bool SetCutScene(Cutscene cutscene)
    {
        if (currentCutscene != null) 
        {
            // A held cutscene is never replaced. The slot frees only when OnCutsceneComplete
            // clears it.
            return false;
        }
        currentCutscene = cutscene;
        return true;
    }

    public IPromise StartCutscene()
    {
        if(currentCutscene == null)
        {
            // Failures are returned as rejected promises rather than thrown.
            return Promise.Rejected(new Exception(){Source = "CutsceneManager.StartCutscene Current Cutscene is null"});
        }

        if (currentCutscene.CurrentState == Cutscene.State.Idle) 
        {
            Debug.Log ("CutsceneManager cutscene started : " + currentCutscene.CutSceneId);
            // BeforeCutsceneStart and AfterCutsceneComplete are a pair: the signal goes true and
            // then false, and interaction goes off and then on.
            BeforeCutsceneStart ();
            var promise = currentCutscene.Start ();
            // On resolve, clearing currentCutscene lets the next SetCutScene succeed.
            promise.Then (() => 
            {
				            OnCutsceneComplete();
            });

            return promise;
        }
        else
        {

            return Promise.Rejected(new Exception(){Source = "CutsceneManager.StartCutscene Current CutsceneState is not Idle"});
        }
    }

    private void OnCutsceneComplete()
    {
        Debug.Log("CutScene Completed");
        currentCutscene = null;
        AfterCutsceneComplete();
    }

    public bool PauseCutscene()
    {
        if (currentCutscene == null) {
            return false;
        }

        // Pause works only from Started, and Resume only from Paused. Any other state returns
        // false without changes.
        if (currentCutscene.CurrentState == Cutscene.State.Started) {
            Debug.Log ("CutsceneManager cutscene paused : " + currentCutscene.CutSceneId);
            currentCutscene.Pause ();
            return true;
        }

        return false;
    }

    public bool ResumeCutscene()
    {
        if (currentCutscene == null) {
            return false;
        }

        if (currentCutscene.CurrentState == Cutscene.State.Paused) {
            Debug.Log ("CutsceneManager cutscene resumed : " + currentCutscene.CutSceneId);
            currentCutscene.Resume ();
            return true;
        }

        return false;
    }
    private void BeforeCutsceneStart()
    {
        _cutsceneSignal.Fire (true);
        _itemInteractionManager.IsEnabled = false;
    }

    private void AfterCutsceneComplete()
    {
        _cutsceneSignal.Fire (false);
        _itemInteractionManager.IsEnabled = true;
    }

    public bool IsAnyCutsceneRunning()
    {
        return currentCutscene != null;
    }
}
