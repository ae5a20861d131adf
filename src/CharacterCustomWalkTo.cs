/*
 * Walks a character to a locator with a named animation state and speed, and completes when the
 * move callback fires.
 */
using UnityEngine.AI;
using Zenject;

public class CharacterCustomWalkTo : CutsceneCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CharacterManager _characterManager;

    private string _characterName;
    private string _stateName;
    private float _speed;
    private MapLocator _locator;

    public override void Start()
    {
        base.Start();
        CharacterControl character = _characterManager.CreateOrGetCharacter(_characterName);
        // The callback completes the command whatever hasPath and status report, so OnCompleted
        // resolves even when the target could not be reached.
        character.MoveToCustomAnimation(_locator.transform, _stateName, _speed, (bool hasPath, NavMeshPathStatus status) =>
        {
            Complete();
        });
    }

    public override void Complete()
    {
        base.Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _stateName = commandData.GetParam("StateName");
        _speed = commandData.GetFloatParam("Speed");
        // int.Parse on the raw string gives the same result as GetIntParam.
        int locatorAreaId = int.Parse(commandData.GetParam("LocatorAreaId"));
        string locatorName = commandData.GetParam("LocatorName");
        _locator = _locatorLoader.GetLocator(locatorAreaId, locatorName);
    }
}
