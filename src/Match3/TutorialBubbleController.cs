using UnityEngine;
using UnityEngine.UI;

namespace Match3
{
    /// <summary>
    /// The speech bubble of the in-level tutorial.
    /// </summary>
    public class TutorialBubbleController : MonoBehaviour
    {
        public Text text;

        public void Clear()
        {
            text.text = string.Empty;
        }
    }
}
