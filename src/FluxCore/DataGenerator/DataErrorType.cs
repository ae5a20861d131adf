namespace FluxCore.DataGenerator
{
    /// <summary>
    /// Why the backend refused player data.
    /// </summary>
    public enum DataErrorType
    {
        INVALID_FACEBOOK_TOKEN,
        SERVER_ERROR
    }
}
