/*
 * Base for a translated label. Start subscribes to the optional language signal and fills the
 * text, and changing the key or the replacements refills it at once. Every refill goes through
 * Refresh, which first lets the subclass Init and then asks the localization manager for the
 * string. Subclasses supply how text and font are read and written.
 */
using UnityEngine;
using Zenject;

namespace com.calnero.localization
{
    /// <summary>
    /// A label showing the translation of its localizationKey, with "{name}" replacements, and
    /// showing it again whenever the language changes.
    /// </summary>
    public abstract class LocalizationLabelBase : MonoBehaviour
    {
        public string localizationKey;

        /// <summary>
        /// Set by the subclass in Init; while it is false, Refresh calls Init again and writes
        /// nothing.
        /// </summary>
        protected bool isInitialized;

        [Inject(Optional = true)] private LanguageChangedSignal _languageChangedSignal;

        /// <summary>
        /// Empty rather than null, so a refresh before SetReplacementList passes no pairs.
        /// </summary>
        private string[] _replacements = new string[0];
        private bool _isListening;

        public abstract string GetText();

        protected abstract Font GetFont();

        protected abstract void SetFont(Font font);

        protected abstract void SetText(string text);

        protected virtual void Init()
        {
        }

        protected virtual void Start()
        {
            if (_languageChangedSignal != null)
            {
                _languageChangedSignal.Listen(OnLanguageChanged);
                _isListening = true;
            }

            Refresh();
        }

        protected virtual void OnDestroy()
        {
            // Unlistens only if Start subscribed, since the signal may not have been injected.
            if (_isListening)
                _languageChangedSignal.Unlisten(OnLanguageChanged);
        }

        public void SetLocalizationTextKey(string key)
        {
            localizationKey = key;
            Refresh();
        }

        /// <summary>
        /// Takes name-value pairs; ("count", "3") turns "{count}" into "3".
        /// </summary>
        public void SetReplacementList(params string[] replacements)
        {
            _replacements = replacements;
            Refresh();
        }

        private void OnLanguageChanged(string language)
        {
            Refresh();
        }

        private void Refresh()
        {
            if (!isInitialized)
                Init();

            // Until translations are loaded the label keeps its text; the language signal updates it.
            if (!isInitialized || LocalizationManager.Instance == null || !LocalizationManager.Instance.IsReady())
                return;

            SetText(LocalizationManager.Instance.GetLocalizedString(localizationKey, _replacements));
        }
    }
}
