/*
 * ScriptableObject holding a list of ItemData, with lookups that return the first entry matching
 * an id or a template name, or null when nothing matches. Both serialization callbacks are empty,
 * so the list is serialized as it stands.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemDataCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<ItemData> itemList = new List<ItemData>();
    
    public ItemData GetItemById(int id)
    {
        return itemList.FirstOrDefault(it => it.id == id);
    }
    public ItemData GetItemByTemplateName(string templateName)
    {
        return itemList.FirstOrDefault(it => it.templateName == templateName);
    }

    public void OnAfterDeserialize()
    {
        
    }

    public void OnBeforeSerialize()
    {
        
    }
}
