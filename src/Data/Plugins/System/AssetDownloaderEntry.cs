/// <summary>
/// One asset bundle the game downloads on its own (AssetDownloaderCollection.AssetDownloaders), once the player is at
/// its LevelRequirement; the collection finds it by its Name, written in lower case.
/// </summary>
public class AssetDownloader : AssetInfo
{
}
