namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Base of the player data objects that DataManager keeps by key and syncs with the backend.
    /// </summary>
    public abstract class SerializableData
    {
    }
}
