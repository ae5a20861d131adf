/*
 * UpdateBordersAt creates a tile the first time it is called for a position and does nothing on
 * later calls for the same position. Single tiles are never removed here; only Clear destroys
 * them, and it destroys all of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The carpet the player sees: one carpet tile under each carpeted square.
    /// </summary>
    public class CarpetBordersController : MonoBehaviour
    {
        public GameObject carpetPrefab;

        private Dictionary<SquarePosition, GameObject> tiles = new Dictionary<SquarePosition, GameObject>();

        public void UpdateBordersAt(SquarePosition position)
        {
            if (!tiles.ContainsKey(position))
            {
                var tile = Instantiate(carpetPrefab, transform);
                // The name is built from the position's string form.
                tile.name = "Carpet " + position;
                tile.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
                tiles.Add(position, tile);
            }
        }

        public void Clear()
        {
            foreach (var tile in tiles.Values)
            {
                Destroy(tile);
            }

            tiles.Clear();
        }
    }
}
