/*
 * Connects LocalizationLabelBase to a UI Text whose text and font it reads and writes. Init uses
 * the Text on the same object when none is set. If there is no Text, it logs an error and leaves
 * isInitialized false. When no localization key is set, it takes the label's current text as the
 * key.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

namespace com.calnero.localization.ui
{
    [RequireComponent(typeof(Text))]
    public class LocalizedLabelUI : LocalizationLabelBase
    {
        public bool clearBbcodes;

        // Target Fields
        private Text _targetLabel;

        // Abstract Method Overrides
        public override string GetText()
        {
            // This is the only accessor that tolerates a missing Text; GetFont, SetFont and
            // SetText need the one Init found.
            return _targetLabel != null ? _targetLabel.text : string.Empty;
        }

        protected override Font GetFont()
        {
            return _targetLabel.font;
        }

        protected override void Init()
        {
            base.Init();

            // Fallback Procedure
            if (_targetLabel == null)
                _targetLabel = gameObject.GetComponent<Text>();

            if (_targetLabel == null)
            {
                global::LogManager.sendLogErrorEvent("TargetLabel is null");
                return;
            }

            if (string.IsNullOrEmpty(localizationKey))
                localizationKey = _targetLabel.text;

            isInitialized = true;
        }

        protected override void SetFont(Font font)
        {
            _targetLabel.font = font;
        }

        protected override void SetText(string text)
        {
            _targetLabel.text = text;
        }
    }
}
