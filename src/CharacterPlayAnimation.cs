/*
 * Plays a named action on a character for the given duration and completes from the action's
 * callback.
 */
using UnityEngine;
using Zenject;

public class CharacterPlayAnimation : CutsceneCommand
{
    [Inject] private CharacterManager characterManager;
    /// <summary>
    /// These fields are public, but ProcessCommandData overwrites them from command data every time
    /// Start runs.
    /// </summary>
    public string _characterName;
    public string _animationName;
    public float _duration;

    public override void Start()
    {
        base.Start();
        CharacterControl character = characterManager.CreateOrGetCharacter(_characterName);
        character.PlayAction(_animationName, _duration, () => { Complete(); });
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _animationName = commandData.GetParam("AnimationName");
        _duration = commandData.GetFloatParam("Duration");
    }
}
