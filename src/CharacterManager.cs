/*
 * Owns the live character instances, keyed by name. It spawns each from a "Characters/" prefab in
 * Resources, destroys it on request, and records visitors. Visitors are placement records that
 * CreateVisitorCharacters later turns into cutscene-driven characters. Hiding works with keys:
 * HideCharacters hides every current character and registers a key, and a character spawned while
 * the key counter is not open starts hidden. ShowCharacters removes a key and reveals characters
 * only once the counter reports open again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager
{
    public const string MainCharacterName = "MegFinal";

    /// <summary>
    /// Visitor records keyed by character name, each holding where the visitor is placed and which
    /// idle cutscene it plays.
    /// </summary>
    private Dictionary<string, CharacterKeepData> _visitorCharacters = new Dictionary<string, CharacterKeepData>();
    /// <summary>
    /// At most one instance per name: CreateCharacter uses Add, so creating a second instance under
    /// the same name throws.
    /// </summary>
    private Dictionary<string, CharacterControl> _characters = new Dictionary<string, CharacterControl>();

    private KeyCounter _hideKeys = new KeyCounter();
    private KeyCounter _aiKeys = new KeyCounter();

    public CharacterControl CreateNewInstanceOfCharacter(string characterName)
    {
        // An existing instance is destroyed first so that the Add in CreateCharacter does not
        // throw on the duplicate name.
        if (_characters.ContainsKey(characterName))
        {
            DestroyCharacter(characterName);
        }
        CharacterControl character = CreateCharacter(characterName);
        // A disabled component does not get its Start called, so the fresh instance does not begin
        // its own AI behaviour until re-enabled.
        character.GetComponent<CharacterAI>().enabled = false;
        return character;
    }

    public CharacterControl CreateOrGetCharacter(string characterName, string prefabName = null)
    {
        if (_characters.ContainsKey(characterName))
        {
            return _characters[characterName];
        }

        // A null prefabName makes CreateCharacter load the prefab named after the character.
        return CreateCharacter(characterName, prefabName);
    }

    public CharacterControl CreateCharacter(string characterName, string prefabName = null)
    {
        if (prefabName == null)
        {
            prefabName = characterName;
        }

        // If no prefab exists at the path, Resources.Load returns null and the instantiation
        // fails.
        GameObject character = Object.Instantiate(Resources.Load("Characters/" + prefabName)) as GameObject;
        // The GameObject name must equal the dictionary key: CutsceneCharacterAI passes its own
        // name to IsCharacterVisiting and DestroyCharacter.
        character.name = characterName;
        CharacterControl cc = character.GetComponent<CharacterControl>();

        _characters.Add(characterName, cc);
        cc.PrefabName = prefabName;

        // New characters match the current hide state, so a character spawned while a hide key is
        // held does not appear among hidden ones.
        if (!_hideKeys.IsOpen())
        {
            cc.Hide();
        }
        return cc;
    }

    public void AddVisitor(string characterName, MapLocator locator, float rotation, string cutsceneName)
    {
        // Dictionary.Add throws if this name is already registered as a visitor.
        _visitorCharacters.Add(characterName, new CharacterKeepData(locator, rotation, cutsceneName));
    }

    public void RemoveVisitor(string characterName)
    {
        _visitorCharacters.Remove(characterName);
    }

    public bool IsCharacterVisiting(string characterName)
    {
        return _visitorCharacters.ContainsKey(characterName);
    }
    public void CreateVisitorCharacters()
    {
        // Every visitor gets a new instance through CreateCharacter, which throws if an instance
        // with that name already exists.
        foreach (string name in _visitorCharacters.Keys)
        {
            CharacterControl cc = CreateCharacter(name);
            CutsceneCharacterAI cutsceneCharacterAI = cc.GetComponent<CutsceneCharacterAI>();
            // Only CutsceneCharacterAI consumes the keep data, so any other character stays
            // spawned with no placement applied and an error is logged.
            if(cutsceneCharacterAI != null)
                cutsceneCharacterAI.ProcessKeepData(_visitorCharacters[name]);
            else
                Debug.LogError("Only cutscene characters (janet etc.) can be visitor. Current character is " + name);
        }
    }

    public void DestroyCharacter(string characterName)
    {
        if (_characters.ContainsKey(characterName))
        {
            CharacterControl cc = _characters[characterName];
            // Removed from the map before destruction so lookups by this name never return the
            // destroyed object.
            _characters.Remove(characterName);
            Object.Destroy(cc.gameObject);
        }
        else
        {
            Debug.LogError("CharacterManager:" + characterName + " is not found for destory.");
        }
    }

    public void HideCharacters(string key)
    {
        // Hides every current character on each call, even ones already hidden, and the key is
        // kept so that only the matching ShowCharacters call releases it.
        foreach (CharacterControl cc in _characters.Values)
        {
            cc.Hide();
        }
        _hideKeys.AddLock(key);
    }

    public void ShowCharacters(string key)
    {
        // Characters are shown only when the counter reports open after this key is removed, so
        // other keys still held keep them hidden.
        _hideKeys.RemoveLock(key);
        if (_hideKeys.IsOpen())
        {
            foreach (CharacterControl cc in _characters.Values)
            {
                cc.Show();
            }
        }
    }
}

/// <summary>
/// Visitor placement: the locator to stand at or sit on, the Y rotation used when the locator is
/// not a sit locator, and the idle cutscene name.
/// </summary>
public class CharacterKeepData
{
    public MapLocator Locator;
    public float Rotation;
    public string CutsceneName;

    public CharacterKeepData(MapLocator locator, float rotation, string cutsceneName)
    {
        Locator = locator;
        Rotation = rotation;
        CutsceneName = cutsceneName;
    }
}
