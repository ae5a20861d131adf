/*
 * ProcessCommandData reads the parameters into fields, resolving the locator through LocatorLoader
 * from an area id and a locator name. Start, which relies on those fields, records the character
 * as a visitor, gives the same keep data to its CutsceneCharacterAI if present, and completes at
 * once.
 */
using Zenject;

/// <summary>
/// Keeps a cutscene's character in the scene as a visitor after the cutscene: at a locator, turned to
/// RotationY, looping its idle cutscene.
/// </summary>
public class CharacterKeepAfterCutscene : CutsceneCommand
{
    [Inject] private LocatorLoader _locatorLoader;
    [Inject] private CharacterManager _characterManager;

    private string _characterName;
    private MapLocator _locator;
    private float _rotation;
    private string _idleCutsceneName;

    public override void Start()
    {
        base.Start();
        // Removing first means a character that is already visiting has its entry replaced by the
        // new locator, rotation and cutscene.
        if (_characterManager.IsCharacterVisiting(_characterName))
        {
            _characterManager.RemoveVisitor(_characterName);
        }
        _characterManager.AddVisitor(_characterName, _locator, _rotation, _idleCutsceneName);
        CutsceneCharacterAI ai = _characterManager.CreateOrGetCharacter(_characterName).GetComponent<CutsceneCharacterAI>();
        // Without the component, the visitor record is still kept; only the live character object
        // is left untouched.
        if (ai != null)
        {
            ai.ProcessKeepData(new CharacterKeepData(_locator, _rotation, _idleCutsceneName));
        }
        // Completing synchronously lets the Cutscene start its next command immediately.
        Complete();
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam("CharacterName");
        _rotation = commandData.GetFloatParam("RotationY");
        _idleCutsceneName = commandData.GetParam("CutsceneName");
        _locator = _locatorLoader.GetLocator(commandData.GetIntParam("LocatorAreaId"), commandData.GetParam("LocatorName"));
    }
}
