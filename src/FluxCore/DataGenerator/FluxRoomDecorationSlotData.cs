using System.Collections.Generic;

/// <summary>
/// A slot of a placed decoration and the decorations on it.
/// </summary>
public class FluxRoomDecorationSlotData
{
    public string Name;
    public List<FluxRoomDecorationInfoData> DecorationItemList = new List<FluxRoomDecorationInfoData>();
}
