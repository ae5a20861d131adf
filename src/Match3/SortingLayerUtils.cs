using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Moves an object's sprites to another sorting layer for a while, e.g. a swapped piece drawn
    /// over the board, and puts them back.
    /// </summary>
    public static class SortingLayerUtils
    {
        public static Dictionary<SpriteRenderer, string> ChangeAllLayerNames(Transform root, string layerName)
        {
            var previousLayers = new Dictionary<SpriteRenderer, string>();
            foreach (var spriteRenderer in root.GetComponentsInChildren<SpriteRenderer>(true))
            {
                previousLayers[spriteRenderer] = spriteRenderer.sortingLayerName;
                spriteRenderer.sortingLayerName = layerName;
            }

            return previousLayers;
        }

        public static void ApplyPreviousLayers(Dictionary<SpriteRenderer, string> previousLayers)
        {
            foreach (var pair in previousLayers)
            {
                if (pair.Key != null)
                {
                    pair.Key.sortingLayerName = pair.Value;
                }
            }
        }
    }
}
