using com.calnero.localization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Match3
{
    /// <summary>
    /// The speech bubble of the in-level tutorial.
    /// </summary>
    public class TutorialBubbleController : MonoBehaviour
    {
        [Inject] private LocalizationManager _localizationManager;

        public Text text;

        /// <summary>
        /// Places the bubble and writes the translation of the key in it.
        /// </summary>
        public void Show(string translationKey, Vector2 position)
        {
            transform.localPosition = position;
            text.text = _localizationManager.GetLocalizedString(translationKey);
        }

        public void Clear()
        {
            text.text = string.Empty;
        }
    }
}
