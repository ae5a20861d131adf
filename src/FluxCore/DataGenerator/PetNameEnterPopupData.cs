namespace FluxCore.DataGenerator
{
    /// <summary>
    /// What the pet name entry popup is shown with: its name.
    /// </summary>
    public class PetNameEnterPopupData : NameEnterPopupData
    {
        public PetNameEnterPopupData(string popupName) : base(popupName)
        {
        }
    }
}
