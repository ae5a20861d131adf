/*
 * Removes a named character through the character manager and completes in the same call, with
 * nothing to wait for.
 */
using UnityEngine;
using Zenject;

public class CharacterDestroy : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;
    private string _characterName;

    public override void Start()
    {
        base.Start();
        _characterManager.DestroyCharacter(_characterName);
        Complete();
    }


    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
    }
}
