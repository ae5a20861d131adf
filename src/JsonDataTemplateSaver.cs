/*
 * Editor context-menu tool that builds small sample data objects and writes them through
 * JsonSupport.Save. One action saves a skin group for item 1 with three skins, each priced 10 in
 * currency subtype 1. The other saves an item collection holding a single item. Each save is named
 * after the type it writes.
 */
using UnityEngine;

public class JsonDataTemplateSaver : MonoBehaviour
{
    [ContextMenu("SaveSkinGroupCollection")]
    private void SaveSkinGroupCollection()
    {
        SkinGroupCollection skinGroupCollection = new SkinGroupCollection();

        SkinGroup skinGroup = new SkinGroup();
        skinGroup.itemId = 1;
        // Each skin's index equals its position in skinList.
        skinGroup.skinList.Add(new SkinInfo { index = 0, name = "LSofa_Skin_1", price = new com.calnero.managers.exchangeManager.ExchangeData{Type = ExchangeType.CURRENCY, SubType = 1, Value = 10} });
        skinGroup.skinList.Add(new SkinInfo { index = 1, name = "LSofa_Skin_2", price = new com.calnero.managers.exchangeManager.ExchangeData{Type = ExchangeType.CURRENCY, SubType = 1, Value = 10} });
        skinGroup.skinList.Add(new SkinInfo { index = 2, name = "LSofa_Skin_3", price = new com.calnero.managers.exchangeManager.ExchangeData{Type = ExchangeType.CURRENCY, SubType = 1, Value = 10} });

        skinGroupCollection.skinGroups.Add(skinGroup);

        JsonSupport.Save("SkinGroupCollection", skinGroupCollection, false);
    }
    
    [ContextMenu("SaveItemDataCollection")]
    private void SaveItemDataCollection()
    {
        ItemDataCollection itemDataCollection = new ItemDataCollection();

        ItemData itemData = new ItemData();
        itemData.id = 1;
        itemData.areaId = 1;
        itemData.name = "Item 1";
        // This template name is what the template-name lookups in ItemDataCollection and
        // ItemDataManager compare against. Price and skinnable keep their defaults of 0 and false.
        itemData.templateName = "Lsofa";
        
        itemDataCollection.itemList.Add(itemData);

        JsonSupport.Save("ItemDataCollection", itemDataCollection, false);
    }
}
