/*
 * Walks a character to a locator over the nav mesh, creating the character if needed, and
 * completes from the move callback.
 */
using UnityEngine.AI;
using Zenject;

public class CharacterWalkTo : CutsceneCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CharacterManager _characterManager;

    private string _characterName;
    private MapLocator _locator;

    public override void Start()
    {
        base.Start();
        CharacterControl character = _characterManager.CreateOrGetCharacter(_characterName);
        // hasPath and status are ignored, so the command completes the same way whether or not a
        // full path was found.
        character.MoveTo(_locator.transform, (bool hasPath, NavMeshPathStatus status) =>
        {
            Complete();
        });
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        int locatorAreaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string locatorName = commandData.GetParam("LocatorName");
        _locator = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
