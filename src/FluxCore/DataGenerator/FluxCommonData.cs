namespace FluxCore.DataGenerator
{
    /// <summary>
    /// The player's common data, kept under the key "Common": reached level and the names entered.
    /// </summary>
    public class FluxCommonData : SerializableData
    {
        public int Level = 1;
        public string Name = "";
        public string PetName = "";
    }
}
