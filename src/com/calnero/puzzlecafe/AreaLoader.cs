using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using Zenject;

namespace com.calnero.puzzlecafe
{
    /// <summary>
    /// Builds the map: each area's template under the scene's item root, its items tied to their data
    /// and shown in the player's chosen skins, registered for touches, given their sprites from the
    /// area's atlas, and the area's locators.
    /// </summary>
    public class AreaLoader
    {
        private const string AtlasFolder = "Atlases/";

        [Inject] private DiContainer _container;
        [Inject] private AreaDataManager _areaDataManager;
        [Inject] private ItemDataManager _itemDataManager;
        [Inject] private LocatorLoader _locatorLoader;
        [Inject] private SceneResourceHolder _sceneResourceHolder;
        [Inject] private SkinInfoManager _skinInfoManager;
        [Inject] private ItemInteractionManager _itemInteractionManager;
        [Inject] private AtlasManager _atlasManager;

        private readonly Dictionary<string, MapArea> _areas = new Dictionary<string, MapArea>();

        /// <summary>
        /// Loads the areas one after another, each template a frame after the one before.
        /// </summary>
        public IEnumerator LoadAllAreas()
        {
            foreach (AreaData area in _areaDataManager.GetAreaList())
            {
                yield return area.LazyLoadTemplate(null);
                LoadArea(area);
            }
        }

        /// <summary>
        /// Builds the area at once, reading its template now if it is not read yet.
        /// </summary>
        public void LoadArea(AreaData area)
        {
            for (IEnumerator load = area.LazyLoadTemplate(null); load.MoveNext();)
            {
            }

            if (area.GetTemplate() == null)
            {
                Debug.LogError("AreaLoader: no template for area " + area.templateName);
                return;
            }

            GameObject go = Object.Instantiate(area.GetTemplate(), _sceneResourceHolder.ItemRoot, false);
            go.name = area.templateName;
            _container.InjectGameObject(go);
            MapArea mapArea = go.GetComponent<MapArea>();
            mapArea.Data = area;
            _areas[area.templateName] = mapArea;

            ProcessSkinSelectionsForItemList(mapArea, _itemDataManager.GetItemListByAreaId(area.id));
            _atlasManager.LoadAtlas(AtlasFolder + area.templateName, atlas => SetSprites(go, atlas));
            _locatorLoader.LoadLocators(area);
        }

        /// <summary>
        /// Ties each item to its data and shows the skin the player chose (the first skin when none).
        /// </summary>
        private void ProcessSkinSelectionsForItemList(MapArea mapArea, List<ItemData> items)
        {
            foreach (ItemData data in items)
            {
                MapItem item = mapArea.GetItem(data.templateName);
                if (item == null)
                {
                    Debug.LogError("AreaLoader: item " + data.templateName + " is not in area " + mapArea.name);
                    continue;
                }

                item.Data = data;
                MapItemVisualController visual = item.VisualController;
                visual.SkinController.ItemId = data.id;
                int skin = _skinInfoManager.IsItemSkinned(data.id) ? _skinInfoManager.GetSelectedSkin(data.id) : -1;
                visual.SkinController.SetSkin(Mathf.Max(skin, 0), true);
                visual.SkinController.Skins.ForEach(s => s.PreProcess());
                visual.RegisterInteraction(_itemInteractionManager);
            }
        }

        private static void SetSprites(GameObject area, SpriteAtlas atlas)
        {
            foreach (SpriteRenderer spriteRenderer in area.GetComponentsInChildren<SpriteRenderer>(true))
            {
                if (spriteRenderer.sprite == null)
                {
                    spriteRenderer.sprite = atlas.GetSprite(spriteRenderer.name);
                }
            }
        }

        /// <summary>
        /// Brings the map to where those cutscenes leave it: what of them can run at once runs at once.
        /// </summary>
        public void ProcessMap(List<Cutscene> cutscenes)
        {
            foreach (CutsceneCommand command in cutscenes.SelectMany(c => c.commandList))
            {
                if (command is IExecuteOnStartup)
                {
                    command.ProcessCommandData();
                    ((IExecuteOnStartup) command).ExecuteInstant();
                }
            }
        }

        public MapArea GetMapArea(string templateName)
        {
            MapArea area;
            return _areas.TryGetValue(templateName, out area) ? area : null;
        }

        public MapItem GetItem(ItemData itemData)
        {
            return GetMapArea(_areaDataManager.GetAreaById(itemData.areaId).templateName).GetItem(itemData.templateName);
        }
    }
}
