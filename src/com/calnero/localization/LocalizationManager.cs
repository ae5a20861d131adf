using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace com.calnero.localization
{
    /// <summary>
    /// Translations of the player's language from Resources/Localization/{language}. The partial
    /// translations (Resources/Localization/Partial/{language}) hold the texts needed in every
    /// language at once, such as push notifications sent to other players.
    /// </summary>
    public class LocalizationManager : BaseManager<LocalizationManager>
    {
        private const string LanguageKey = "Language";
        private const string DefaultLanguage = "en";
        private const string TranslationFolder = "Localization/";
        private const string PartialFolder = "Localization/Partial";

        [Inject] private LanguageChangedSignal _languageChangedSignal;

        private Dictionary<string, string> _translations = new Dictionary<string, string>();
        private readonly Dictionary<string, Dictionary<string, string>> _partialTranslations =
            new Dictionary<string, Dictionary<string, string>>();

        public string Language { get; private set; }

        protected override bool IsUseAssetLoader
        {
            get { return false; }
        }

        protected override IEnumerator InitializeManager()
        {
            Language = PlayerPrefs.GetString(LanguageKey, DefaultLanguage);
            // A language without a translation file falls back to the default one.
            if (Resources.Load<TextAsset>(TranslationFolder + Language) == null)
                Language = DefaultLanguage;

            ReadCollection<TextAsset>(TranslationFolder + Language, asset =>
            {
                _translations = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
            });

            while (IsWaitingAnyAsset())
                yield return null;

            SetManagerReady();
            _languageChangedSignal.Fire(Language);
        }

        /// <summary>
        /// The text of key, or the key itself when it has no translation. Replacements come in
        /// pairs: each "{name}" in the text becomes the value after it.
        /// </summary>
        public string GetLocalizedString(string key, params string[] replacements)
        {
            string text;
            if (key == null || !_translations.TryGetValue(key, out text))
                text = key;

            return Replace(text, replacements);
        }

        /// <summary>
        /// The text of key in every language with a partial translation, by language code.
        /// </summary>
        public Dictionary<string, string> GetLocalizedStrings(string key)
        {
            var texts = new Dictionary<string, string>();
            foreach (var partial in _partialTranslations)
            {
                string text;
                if (partial.Value.TryGetValue(key, out text))
                    texts[partial.Key] = text;
            }

            return texts;
        }

        public void LoadAllPartialTranslations()
        {
            foreach (TextAsset asset in Resources.LoadAll<TextAsset>(PartialFolder))
                _partialTranslations[asset.name] = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
        }

        public static string Replace(string text, params string[] replacements)
        {
            if (text == null || replacements == null)
                return text;

            for (int i = 0; i + 1 < replacements.Length; i += 2)
                text = text.Replace("{" + replacements[i] + "}", replacements[i + 1]);

            return text;
        }
    }
}
