using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// A level of several board areas shows only the area in play: each area has a mask over its
    /// squares, and an area's pieces are seen only while its mask is on. While the board slides all
    /// masks are on.
    /// </summary>
    public class BoardAreaMaskController : MonoBehaviour
    {
        public GameObject maskPrefab;

        private List<GameObject> masks = new List<GameObject>();

        /// <summary>
        /// Places one mask per board area (the whole board's area 0 included) and leaves on the
        /// active one; animated means the masks were already placed and only change.
        /// </summary>
        public void InitMasks(bool animated)
        {
            var areas = LevelManager.Instance.currentLevel.boardAreas;
            if (!animated || masks.Count != areas.Count)
            {
                Clear();
                foreach (var area in areas)
                {
                    var mask = Instantiate(maskPrefab, transform);
                    mask.name = "Mask " + area.index;
                    var start = BoardManager.Instance.SquarePositionToRealLocalPosition(area.startPosition);
                    var end = BoardManager.Instance.SquarePositionToRealLocalPosition(area.endPosition);
                    mask.transform.localPosition = (start + end) / 2;
                    mask.transform.localScale = new Vector3(end.x - start.x + 1, end.y - start.y + 1, 1);
                    masks.Add(mask);
                }
            }

            for (int i = 0; i < masks.Count; i++)
            {
                masks[i].SetActive(i == BoardManager.Instance.activeBoardAreaIndex);
            }
        }

        public void EnableAllMasks()
        {
            foreach (var mask in masks)
            {
                mask.SetActive(true);
            }
        }

        /// <summary>
        /// After the opening slide the active area and those above it, which the board reaches
        /// next, stay on.
        /// </summary>
        public void PartiallyEnableMasks()
        {
            for (int i = 0; i < masks.Count; i++)
            {
                masks[i].SetActive(i >= BoardManager.Instance.activeBoardAreaIndex);
            }
        }

        private void Clear()
        {
            foreach (var mask in masks)
            {
                Destroy(mask);
            }

            masks.Clear();
        }
    }
}
