/*
 * Zooms the isometric camera to a level read from command data and completes when the zoom tween
 * ends. It gets the scene resource holder from the singleton accessor rather than from injection.
 */
using DG.Tweening;
using FluxCore;
using com.calnero.puzzlecafe;
using UnityEngine;
using Zenject;

public class CameraZoomTo : CutsceneCommand
{
    private float _zoomLevel;
    private float _duration;

    public override void Start()
    {
        base.Start();
        Camera cam = SingletonComponent<SceneResourceHolder>.Instance.GetMainCamera();

        var cameraController = cam.GetComponent<IsometricCameraController>();

        cameraController.ZoomTo(_zoomLevel, _duration).OnComplete(() => { Complete(); });
    }

    public override void ProcessCommandData()
    {
        _zoomLevel = commandData.GetFloatParam("ZoomLevel");
        _duration = commandData.GetFloatParam("Duration");
    }
}
