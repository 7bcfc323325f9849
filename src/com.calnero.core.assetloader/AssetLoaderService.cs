namespace com.calnero.core.assetloader
{
    /// <summary>
    /// Where the game's asset loader is found.
    /// </summary>
    public static class AssetLoaderService
    {
        public static AssetLoader AssetLoader { get; set; }
    }
}
