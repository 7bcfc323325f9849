using System.Collections.Generic;

/// <summary>
/// The player data document "Storage": the decoration items and tiles the player keeps in storage, by generated id.
/// </summary>
public class FluxStorageData
{
    public Dictionary<string, FluxStorageDecorationItemData> DecorationItems = new Dictionary<string, FluxStorageDecorationItemData>();
    public Dictionary<string, int> TiledItems = new Dictionary<string, int>();
}
