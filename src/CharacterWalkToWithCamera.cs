/*
 * Walks a character to a locator while the main camera follows it. When the move reports back, it
 * ends follow mode and then completes the command.
 */
using com.calnero.puzzlecafe;
using FluxCore;
using UnityEngine;
using UnityEngine.AI;
using Zenject;

public class CharacterWalkToWithCamera : CutsceneCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CharacterManager _characterManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;
    
    private string _characterName;
    private MapLocator _target;

    public override void Start()
    {
        base.Start();
        CharacterControl character = _characterManager.CreateOrGetCharacter(_characterName);

        var cameraController = _sceneResourceHolder.GetMainCamera().GetComponent<IsometricCameraController>();
        // Follow mode starts before the move so the camera tracks the character from its first
        // step. It is stopped only in the callback, so the camera keeps following until the move
        // callback fires.
        cameraController.StartFallowMode(character.transform);
        character.MoveTo(_target.transform, (bool hasPath, NavMeshPathStatus status) =>
        {
            cameraController.StoptFallowMode();
            Complete();
        });
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        int locatorAreaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string locatorName = commandData.GetParam("LocatorName");
        _target = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
