using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    /// <summary>
    /// The debug panel's label of the level being played.
    /// </summary>
    public class LevelNameView : MonoBehaviour
    {
        public Text label;

        public void Set(string levelName)
        {
            label.text = levelName;
        }
    }
}
