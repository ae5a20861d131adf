/*
 * Seats a character at a map item's seat locators, either instantly or by walking there, and
 * completes when the character is seated. Only characters that carry a CutsceneCharacterAI
 * component can sit; for any other character an error is logged.
 */
using com.calnero.puzzlecafe;
using UnityEngine;
using Zenject;

public class CharacterSit : CutsceneCommand
{
    [Inject] private CharacterManager _characterManager;
    [Inject] private AreaLoader _areaLoader;
    [Inject] private ItemDataManager _itemDataManager;

    private string _characterName;
    private int _itemId;
    private bool _instant;

    /// <summary>
    /// ToString turns these member names into the parameter keys, so renaming a member changes the
    /// key that is read from the data.
    /// </summary>
    public enum Params
    {
        CharacterName,
        Instant,
        ItemId
    }


    public override void Start()
    {
        base.Start();

        ItemData itemData = _itemDataManager.GetItemById(_itemId);
        MapItem item = _areaLoader.GetItem(itemData);

        // Only the first active locator group is used, so an item with several seats always gets
        // that one.
        MapLocatorGroupComponent group = item.VisualController.GetActiveLocatorGroups()[0];

        CharacterControl character = _characterManager.CreateOrGetCharacter(_characterName);

        if (character.gameObject.TryGetComponent<CutsceneCharacterAI>(out var ai))
        {
            if (_instant)
            {
                ai.StartFromSitting(group);
                Complete();
            }
            else
            {
                ai.MoveToLocatorForSit(group, () => { Complete(); });
            }
        }
        else
        {
            Debug.LogError($"{character} cant sit. yet!");
        }
    }

    public override void ProcessCommandData()
    {
        _characterName = commandData.GetParam(Params.CharacterName.ToString());
        _itemId = commandData.GetIntParam(Params.ItemId.ToString());
        // Instant is optional and defaults to false, so the walking path is taken when the key is
        // absent.
        _instant = commandData.HasParam(Params.Instant.ToString()) ? commandData.GetBoolParam(Params.Instant.ToString()) : false;
    }
}
