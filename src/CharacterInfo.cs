/*
 * Loads the character roster and answers lookups about it. Serializable character records sit in a
 * ScriptableObject collection, which builds an Id lookup dictionary each time Unity deserializes
 * it. CharacterInfoManager reads that collection and a thumbnail sprite atlas in its
 * initialization coroutine, and only then marks itself ready. After that it finds characters by id
 * or by template name, records which ids tasks have unlocked, and picks a locked or unlocked
 * thumbnail sprite. The lookups and GetSprite use fields set during initialization, so calls made
 * before the manager is ready reach null fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using RSG;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;

[Serializable]
public class CharacterInfo 
{
    public string Id;
    public string Name;
    
    public string TemplateName;
    public int Order;
    public bool IsUnlockable;
    public bool IsCustomer;
    
    public int Age;
    public string Job;
    public string Zodiac;
    public string Likes;
    public string Dislikes;
    public string Motto;
    public string Description;
}

public class CharacterInfoCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<CharacterInfo> Characters = new List<CharacterInfo>();

    /// <summary>
    /// Built from Characters in OnAfterDeserialize, and JsonIgnore keeps it out of JSON output.
    /// </summary>
    [JsonIgnore]
    public Dictionary<string, CharacterInfo> CharacterDic = new Dictionary<string, CharacterInfo>();

    public void OnAfterDeserialize()
    {
        foreach (var character in Characters)
        {
            // Indexer assignment means a duplicate Id overwrites the earlier entry instead of
            // throwing, so the later record in the list wins.
            CharacterDic[character.Id] = character;
        }
    }

    public void OnBeforeSerialize()
    {
    }
}

public class CharacterInfoManager : BaseManager<CharacterInfoManager>
{
    private const string CollectionPath = "Characters";
    private const string AtlasPath = "Atlases/CharacterThumbnailAtlas";
    
    private CharacterInfoCollection _characterCollection;
    private SpriteAtlas _characterUnlockAtlas;
    private List<string> _taskUnlockedCharacters = new List<string>();

    public CharacterInfo GetCharacterById(string id)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown id, while the
        // template-name lookup below returns null instead.
        return _characterCollection.CharacterDic[id];
    }
        public CharacterInfo GetCharacterByTemplateName(string templateName)
    {
        // List.Find scans in order and returns the first match, or null when none matches.
        return _characterCollection.Characters.Find(i => i.TemplateName == templateName);
    }

    public List<CharacterInfo> GetCharacters()
    {
        return _characterCollection.Characters;
    }

    public bool IsUnlocked(string id)
    {
        // Linear scan, and AddTaskUnlockedCharacter does not check for duplicates, so the same id
        // may be in the list more than once.
        return _taskUnlockedCharacters.Any(c => c == id);
    }

    public void AddTaskUnlockedCharacter(string id, bool firstTime)
    {
        _taskUnlockedCharacters.Add(id);
        if (firstTime)
        {
            // The contacts badge is raised only on a first-time unlock, so reloading
            // already-unlocked ids adds no badge.
            SingletonComponent<BadgeManager>.Instance.AddBadge("taskpopup.contacts");
        }
    }

    public Sprite GetSprite(CharacterInfo info, bool isLocked)
    {
        // The sprite name joins the prefix, the template name and an "Inactive" suffix for the
        // locked look.
        string spriteName = FluxUtils.stringArrayToString("UI_friends_image_",  info.TemplateName, isLocked ? "Inactive" : String.Empty);
        return _characterUnlockAtlas.GetSprite(spriteName);
    }
    
    protected override System.Collections.IEnumerator InitializeManager()
    {
        ReadCollection<CharacterInfoCollection>(CollectionPath, (collection) => { _characterCollection = collection; });
        // Blocks until the ReadCollection callback has stored the collection, so the atlas load
        // and SetManagerReady come after _characterCollection is set.
        yield return new WaitWhile(IsWaitingAnyAsset);
        _characterUnlockAtlas = Resources.Load<SpriteAtlas>(AtlasPath);
        SetManagerReady();
    }

    public override void AddDelegate(ISubscriber subscriber)
    {
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {
    }
}
