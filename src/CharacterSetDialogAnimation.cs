/*
 * Sets the animation a character uses during dialog. It completes at once because the call takes
 * no callback to wait on.
 */
using UnityEngine;
using Zenject;

public class CharacterSetDialogAnimation : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;
    private string _characterName;
    private string _animationName;

    public override void Start()
    {
        base.Start();
        CharacterControl character = _characterManager.CreateOrGetCharacter(_characterName);
        character.SetDialogAnimation(_animationName);
        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _animationName = commandData.GetParam("AnimationName");
    }
}
