/*
 * Drives the loading curtain animation and turns its animation events into promises. PlayEnter
 * restarts the frozen animator and returns a promise that resolves at the idle event. PlayExit
 * fires the Exit trigger and returns a promise that resolves at the finish event.
 */
using UnityEngine;
using RSG;

public class LoadingAnimation : MonoBehaviour
{
    public LoadingTutorials LoadingTutorial;
    public Animator Animator;

    public bool Closed;

    private Promise _enter;
    private Promise _exit;

    private void Awake()
    {
        // LoadingManager.Instance must already exist when this Awake runs, or the call throws a
        // NullReferenceException.
        LoadingManager.Instance.SetLoadingAnimation(this);
        // With speed 0 the enter animation stays still until PlayEnter sets it back to 1.
        Animator.speed = 0;
    }

    public IPromise PlayEnter(string sceneToLoad)
    {
        Animator.speed = 1;
        LoadingTutorial.SetMode(sceneToLoad == "Match3Scene");
        _enter = new Promise();
        return _enter;
    }

    public IPromise PlayExit(string sceneToLoad)
    {
        Animator.speed = 1;
        _exit = new Promise();
        Animator.SetTrigger("Exit");
        return _exit;
    }

    private void OnAnimationIdle() // don't rename, animation uses this in code.
    {
        // LoadingManager.OpenCurtain reads Closed and plays the exit only while it is true.
        Closed = true;
        _enter.Resolve();
    }

    private void OnAnimationFinish() // don't rename, animation uses this in code.
    {
        Closed = false;
        _exit.Resolve();
    }
}
