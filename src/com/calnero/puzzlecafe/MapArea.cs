using System.Linq;
using UnityEngine;

namespace com.calnero.puzzlecafe
{
    /// <summary>
    /// The root of a loaded area template; its items are found by template name.
    /// </summary>
    public class MapArea : MonoBehaviour
    {
        public AreaData Data;

        public MapItem GetItem(string templateName)
        {
            return GetComponentsInChildren<MapItem>(true).FirstOrDefault(i => i.name == templateName);
        }
    }
}
