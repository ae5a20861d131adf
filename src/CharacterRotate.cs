/*
 * Rotates a character to the angle in the RotationY parameter, with X and Z held at zero, and
 * completes when the rotation callback runs.
 */
using UnityEngine;
using Zenject;

public class CharacterRotate : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;
 
    public string _characterName;
    public float _rotation;

    public override void Start()
    {
        base.Start();
        _characterManager.CreateOrGetCharacter(_characterName).RotateTo(new Vector3(0f, _rotation, 0f), () => { Complete(); });
    }

    public override void Complete()
    {
        base.Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _rotation = commandData.GetFloatParam("RotationY");
    }
}
