/*
 * A placed decoration holds slots, and each slot holds more decorations, so one room's decorations
 * form a tree that serializes as nested JSON.
 */
using System.Collections.Generic;

/// <summary>
/// A decoration placed in a room, with the decorations placed on its slots.
/// </summary>
public class FluxRoomDecorationInfoData
{
    public string GeneratedId;
    public string Name;
    public float PositionX;
    public float PositionY;
    public float PositionZ;
    /// <summary>
    /// Scales default to 1, so a decoration read from JSON that has no scale fields keeps its size
    /// instead of shrinking to zero.
    /// </summary>
    public float ScaleX = 1f;
    public float ScaleY = 1f;
    public float ScaleZ = 1f;
    public int Durability;
    public int IsDIYComplete;
    public List<FluxRoomDecorationSlotData> SlotList = new List<FluxRoomDecorationSlotData>();

    /// <summary>
    /// The empty constructor lets the JSON reader create the object and then fill in its fields.
    /// </summary>
    public FluxRoomDecorationInfoData()
    {
    }

    public FluxRoomDecorationInfoData(string generatedId, string name, float positionX, float positionY, float positionZ, float scaleX, float scaleY, float scaleZ, int durability, int isDIYComplete, List<FluxRoomDecorationSlotData> slotList)
    {
        GeneratedId = generatedId;
        Name = name;
        PositionX = positionX;
        PositionY = positionY;
        PositionZ = positionZ;
        ScaleX = scaleX;
        ScaleY = scaleY;
        ScaleZ = scaleZ;
        Durability = durability;
        IsDIYComplete = isDIYComplete;
        // The caller's list is kept, not copied, so later changes to that list show up here.
        SlotList = slotList;
    }
}
