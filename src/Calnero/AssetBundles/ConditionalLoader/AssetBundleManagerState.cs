namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Steps the bundle manager goes through on start; Ready and ErrorUnableToInitialize are final.
    /// </summary>
    public enum AssetBundleManagerState
    {
        NotInitialized,
        Initializing,
        CheckingBundles,
        Ready,
        ErrorUnableToInitialize
    }
}
