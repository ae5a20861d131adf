namespace FluxCore.DataGenerator
{
    /// <summary>
    /// What the name entry popup is shown with: its name.
    /// </summary>
    public class NameEnterPopupData
    {
        public string PopupName;

        public NameEnterPopupData(string popupName)
        {
            PopupName = popupName;
        }
    }
}
