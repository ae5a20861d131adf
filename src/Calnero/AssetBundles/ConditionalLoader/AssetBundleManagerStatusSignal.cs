using Zenject;

namespace Calnero.AssetBundles.ConditionalLoader
{
    /// <summary>
    /// Fired by AssetBundleManager with its status each time its state or download progress changes.
    /// </summary>
    public class AssetBundleManagerStatusSignal : Signal<AssetBundleManagerStatusSignal, AssetBundleManager.StatusInfo>
    {
    }
}
