using System.Collections.Generic;
using UnityEngine.UI;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Asks which of two differing copies of the player's data to keep: this device's or the cloud's.
    /// Each side shows the level its common data holds.
    /// </summary>
    public class LoadDataSelectionPopup : BasePopup
    {
        public Text LocalLabel;
        public Text CloudLabel;
        public Button LocalButton;
        public Button CloudButton;

        private LoadDataSelectionPopupData PopupData
        {
            get { return (LoadDataSelectionPopupData) Data; }
        }

        private void Start()
        {
            LocalLabel.text = Describe(PopupData.LocalData);
            CloudLabel.text = Describe(PopupData.CloudData);
            LocalButton.onClick.AddListener(() => Choose(true));
            CloudButton.onClick.AddListener(() => Choose(false));
        }

        private static string Describe(Dictionary<string, SerializableData> data)
        {
            SerializableData common;
            if (data.TryGetValue("Common", out common) && common is FluxCommonData)
            {
                return "Level " + ((FluxCommonData) common).Level;
            }

            return string.Join(", ", data.Keys);
        }

        private void Choose(bool keepLocal)
        {
            PopupManager.Hide(this);
            PopupData.Callback(keepLocal);
        }

        /// <summary>
        /// A choice has to be made.
        /// </summary>
        public override void OnEscapePressed()
        {
        }
    }
}
