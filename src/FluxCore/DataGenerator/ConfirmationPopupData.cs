using System;

namespace FluxCore.DataGenerator
{
    /// <summary>
    /// A confirmation's title and text keys, its OK label key and what OK does.
    /// </summary>
    public class ConfirmationPopupData
    {
        public string PopupName;
        public string TitleKey;
        public string DefinitionKey;
        public Action OkCallback;
        public string OkLabelKey;

        public ConfirmationPopupData(string popupName, string titleKey, string definitionKey, Action okCallback = null, string okLabelKey = null)
        {
            PopupName = popupName;
            TitleKey = titleKey;
            DefinitionKey = definitionKey;
            OkCallback = okCallback;
            OkLabelKey = okLabelKey;
        }
    }
}
