/*
 * Plays a character's wave action and completes from its callback, creating the character first if
 * it does not exist.
 */
using Zenject;

public class CharacterWave : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;
 
    public string _characterName;

    public override void Start()
    {
        base.Start();
        CharacterControl character = _characterManager.CreateOrGetCharacter(_characterName);
        character.Wave(() => { Complete(); });
    }

 
    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
    }
}
