/*
 * Places a character at a locator with a Y rotation, creating the character if it does not exist
 * yet, clears what it was doing, and completes at once.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class CharacterCreateAndSet : CutsceneCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CharacterManager _characterManager;

    private string _characterName;
    private MapLocator _locator;
    private float _rotation;

    public override void Start()
    {
        base.Start();
        CharacterControl character = _characterManager.CreateOrGetCharacter(_characterName).SetPosition(_locator.transform.position,new Vector3(0,_rotation,0));
        // Killing the transform's tweens, resetting the animator, hiding the balloon and stopping
        // coroutines keeps earlier movement, animation or speech from acting on the character
        // after it is placed.
        character.transform.DOKill();
        character.ResetAnimator();
        character.SpeechBalloon.Hide();
        character.StopAllCoroutines();
        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _rotation = commandData.GetFloatParam("RotationY");
        int locatorAreaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string locatorName = commandData.GetParam("LocatorName");
        _locator = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
