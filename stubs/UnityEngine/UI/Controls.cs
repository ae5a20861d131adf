// Stand-in for Unity's UI (UnityEngine.UI): text, buttons, toggles, fields and dropdowns; the host clicks and types into them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get; set; } = 14;
        /// <summary>
        /// The extents argument is ignored and scaleFactor is fixed at 1. Unity also fills in the
        /// font, extents, alignment and the canvas scale factor.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings { fontSize = fontSize, scaleFactor = 1f };
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The pointer button in eventData is ignored here; Unity's Button only reacts to the
            // left button.
            if (isActiveAndEnabled && interactable) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, any pointer button toggles here, while Unity only takes the left
            // button.
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;

        public string text
        {
            get => m_Text;
            set
            {
                // No character limit, content-type validation or single-line filtering is applied,
                // all of which Unity's InputField does when text is set.
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>What typing into the field does (the host's input).</summary>
        public void Type(string value) => text = value;
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;

        public int value
        {
            get => m_Value;
            set
            {
                value = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (m_Value == value) return;
                m_Value = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }

        /// <summary>
        /// Unity refreshes the caption after adding or clearing options; here the caption keeps its
        /// old text until value changes or RefreshShownValue is called.
        /// </summary>
        public void AddOptions(List<string> list) { foreach (var s in list) options.Add(new OptionData(s)); }
        public void ClearOptions() { options.Clear(); m_Value = 0; }
        public void RefreshShownValue() { if (captionText != null && m_Value < options.Count) captionText.text = options[m_Value].text; }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float preferredWidth { get; set; } = -1;
    }

    public class LayoutGroup : MonoBehaviour
    {
        public TextAnchor childAlignment { get; set; }
    }

    public class VerticalLayoutGroup : LayoutGroup { }
    public class CanvasScaler : MonoBehaviour { }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty here, so nothing is laid out; Unity recalculates the layout under layoutRoot at
        /// once.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public float scaleFactor;
    }

    /// <summary>Text measuring without fonts: each character is taken as 0.6 of the font size wide.</summary>
    public class TextGenerator
    {
        public float GetPreferredWidth(string str, TextGenerationSettings settings) =>
            (str ?? "").Length * settings.fontSize * 0.6f * (settings.scaleFactor == 0 ? 1 : settings.scaleFactor);
    }
}
