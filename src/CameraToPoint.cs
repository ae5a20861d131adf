/*
 * Pans the main camera to a map locator over a set duration and completes when the camera tween
 * finishes. The locator is looked up by area id and name in ProcessCommandData, which base.Start
 * runs, so it is resolved before the move starts.
 */
using DG.Tweening;
using FluxCore;
using com.calnero.puzzlecafe;
using UnityEngine;
using Zenject;

public class CameraToPoint : CutsceneCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    private MapLocator _locator;
    private float _duration;

    public override void Start()
    {
        base.Start();
        Camera cam = _sceneResourceHolder.GetMainCamera();
        IsometricCameraController cameraController = cam.GetComponent<IsometricCameraController>();
        // MoveTo returns a tween, and its OnComplete is the only place this command completes.
        cameraController.MoveTo(_locator.transform.position, _duration)
            .OnComplete(() => { Complete(); });
    }


    public override void ProcessCommandData()
    {
        _duration = commandData.GetFloatParam("Duration");
        int locatorAreaId = commandData.GetIntParam("LocatorAreaId");
        string locatorName = commandData.GetParam("LocatorName");
        _locator = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
