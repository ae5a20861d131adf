using Zenject;

/// <summary>
/// Unlocks one of the unlockable characters for the player's contacts, badging the contacts the first
/// time.
/// </summary>
public class CharacterUnlock : CutsceneCommand
{
    [Inject] private CharacterInfoManager _characterInfoManager;

    private string _characterId;

    public override void Start()
    {
        base.Start();
        CharacterInfo info = _characterInfoManager.GetCharacterById(_characterId);
        if (info.IsUnlockable && !_characterInfoManager.IsUnlocked(_characterId))
        {
            _characterInfoManager.AddTaskUnlockedCharacter(_characterId, true);
        }
        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterId = commandData.GetParam("CharacterId");
    }
}
