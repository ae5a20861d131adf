/*
 * Keeps Kyle playing a named idle cutscene ("KyleIdle" by default) in a loop. The loop stops while
 * another cutscene runs, or during skin selection outside a cutscene, and restarts when either
 * ends. Stop pauses the idle cutscene and hides the speech balloon. It also halts any movement,
 * stops coroutines and releases the current locator.
 */
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.AI;

public class KyleAI : CharacterAI
{
    [SerializeField] private string IdleCutsceneName = "KyleIdle";

    private Cutscene _cutscene;

    private void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        base.Start();
        // Fetched here only to have a reference, since Work fetches it again before starting.
        _cutscene = cutsceneManager.GetCutscene(IdleCutsceneName);
        if (!cutsceneManager.IsAnyCutsceneRunning())
        {
            // When a cutscene is already running, the loop waits for the OnCutscene end event to
            // call Work.
            Work();
        }
    }

    protected override void OnCutscene(bool started)
    {
        if (started)
        {
            Stop();
        }
        else
        {
            Work();
        }
    }

    protected override void OnSkinSelection(bool selection, bool cutscene)
    {
        // Skin selection during a cutscene is ignored here, since OnCutscene already starts and
        // stops the loop in that case.
        if (!cutscene)
        {
            if (selection)
            {
                Stop();
            }
            else
            {
                Work();
            }
        }
    }

    public void Work()
    {
        _cutscene = cutsceneManager.GetCutscene(IdleCutsceneName);
        // Each finished run calls Work again, so the idle repeats until Stop pauses it.
        _cutscene.Start().Then(() => { Work(); });
    }

    private void Stop()
    {
        if (_cutscene != null) _cutscene.Pause();
        _cutscene = null;
        Character.SpeechBalloon.Hide();
        if (Character.IsMoving)
        {
            Character.Stop();
        }

        StopAllCoroutines();
        RemoveCurrentLocator();
    }

    private void OnDestroy()
    {
        base.OnDestroy();
    }
}
