namespace com.calnero.core.assetloader
{
    /// <summary>
    /// The game's loader of assets, set on the AssetLoaderService once the AssetBundleManager is ready.
    /// </summary>
    public class AssetLoader
    {
    }
}
