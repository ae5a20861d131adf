/*
 * Turns a character to face a locator's position, creating the character if needed, and completes
 * when the turn's callback runs.
 */
using Zenject;

public class CharacterLookAt : CutsceneCommand
{
    [Inject] private CharacterManager characterManager;
    [Inject] private LocatorLoader _locatorLoader;
    private string _characterName;
    private MapLocator _locator;

    public override void Start()
    {
        base.Start();
        CharacterControl character = characterManager.CreateOrGetCharacter(_characterName);
        character.LookAt(_locator.transform.position, () => { Complete(); });
    }

    public override void ProcessCommandData()
    {
        // The enum member's name is used as the key, so this reads the same "CharacterName" entry
        // that the other character commands read.
        _characterName = commandData.GetParam(CharacterCreate.Params.CharacterName.ToString());
        int locatorAreaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string locatorName = commandData.GetParam("LocatorName");
        _locator = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
