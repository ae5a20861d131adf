using UnityEngine;

namespace com.calnero.puzzlecafe
{
    /// <summary>
    /// An item placed on the map, named after its template; Data is its item data once loaded.
    /// </summary>
    public class MapItem : MonoBehaviour
    {
        public ItemData Data;

        public MapItemVisualController VisualController
        {
            get { return GetComponentInChildren<MapItemVisualController>(true); }
        }
    }
}
