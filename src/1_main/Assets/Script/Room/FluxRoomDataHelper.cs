/*
 * Converts saved room data into runtime Room, DecorationItem and DecorationSlot objects and back,
 * and searches saved data for a decoration by its generated id. Decorations nest: each decoration
 * holds slots and each slot holds further decorations, so the item and slot converters call each
 * other recursively until they reach decorations with no slots. Loading starts at
 * ConvertFluxRoomDataToRoom and walks down from the room's top-level decors. Saving goes the other
 * way, from a DecorationItem down through its slots.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public static class FluxRoomDataExtensions
{
    public static Room ConvertFluxRoomDataToRoom(this FluxRoomData frData, string fileName)
    {
        // A null frData yields a null Room rather than an empty one, so callers must check the
        // result.
        Room room = null;
        if (frData != null)
        {
            room = new Room { Name = fileName, DisplayName = frData.DisplayName};
            room.Background.SetProperties(frData.FloorTileId, frData.WallTileId, frData.Width);

            // Decors is a dictionary keyed by generated id; only the values are converted, so the
            // keys are dropped and items are added in dictionary enumeration order.
            foreach (var decor in frData.Decors)
            {
                room.DecorationItems.Add(ConvertFluxRoomDecorInfoToDecorationItem(decor.Value));
            }
        }
        return room;
    }

    public static DecorationItem ConvertFluxRoomDecorInfoToDecorationItem(this FluxRoomDecorationInfoData fluxDecorData)
    {
        // The recursion depth equals the nesting depth of decorations; a decoration whose SlotList
        // is empty ends the recursion.
        List<DecorationSlot> slotItems = new List<DecorationSlot>();
        foreach (var slotData in fluxDecorData.SlotList)
        {
            slotItems.Add(ConvertFluxSlotDataToSlot(slotData));
        }

        return new DecorationItem
        {
            GeneratedId     = fluxDecorData.GeneratedId,
            Name            = fluxDecorData.Name,
            Durability      = fluxDecorData.Durability,
            isDIYComplete   = Convert.ToBoolean(fluxDecorData.IsDIYComplete),
            Position        = new Vector3(fluxDecorData.PositionX, fluxDecorData.PositionY, fluxDecorData.PositionZ),
            Scale           = new Vector3(fluxDecorData.ScaleX, fluxDecorData.ScaleY, fluxDecorData.ScaleZ),
            Slots           = slotItems,
        };
    }

    public static DecorationSlot ConvertFluxSlotDataToSlot(this FluxRoomDecorationSlotData fluxSlotData)
    {
        DecorationSlot slot = null;

        // A null slot entry produces a null slot, and the caller still adds that null to the
        // decoration's Slots list.
        if (fluxSlotData != null)
        {
            slot        = new DecorationSlot();
            slot.Name    = fluxSlotData.Name;

            foreach (var decorSlotData in fluxSlotData.DecorationItemList)
            {
                slot.Decorations.Add(ConvertFluxRoomDecorInfoToDecorationItem(decorSlotData));
            }
        }

        return slot;
    }

    public static FluxRoomDecorationInfoData ConvertDecorDataToFluxDecor(this DecorationItem decorItem)
    {
        List<FluxRoomDecorationSlotData> slots = new List<FluxRoomDecorationSlotData>();
        foreach (var decorSlot in decorItem.Slots)
        {
            slots.Add(ConvertDecorSlotDataToFluxSlot(decorSlot));
        }

        // Position and Scale are flattened into six separate float arguments, mirroring the
        // Vector3 construction used when loading.
        return new FluxRoomDecorationInfoData(decorItem.GeneratedId,
                                              decorItem.Name,
                                              decorItem.Position.x,
                                              decorItem.Position.y,
                                              decorItem.Position.z,
                                              decorItem.Scale.x,
                                              decorItem.Scale.y,
                                              decorItem.Scale.z,
                                              decorItem.Durability,
                                              Convert.ToInt32(decorItem.isDIYComplete),
                                              slots);
    }

    public static FluxRoomDecorationSlotData ConvertDecorSlotDataToFluxSlot(this DecorationSlot slot)
    {
        FluxRoomDecorationSlotData fluxSlotData = new FluxRoomDecorationSlotData()
        {
            Name = slot.Name
        };

        foreach (var decorItem in slot.Decorations)
        {
            fluxSlotData.DecorationItemList.Add(ConvertDecorDataToFluxDecor(decorItem));
        }

        return fluxSlotData;
    }

    /// <summary>
    /// Find decoration data in this decoration data
    /// </summary>
    /// <param name="decorData">Decoration where to find decoration item</param>
    /// <param name="generatedId">Unique decoration id</param>
    public static FluxRoomDecorationInfoData FindDecorationInFluxDecorationData(this FluxRoomDecorationInfoData decorData, string generatedId)
    {
        FluxRoomDecorationInfoData foundDecor = null;

        // The search is depth-first per slot. It first checks a slot's direct items and only then
        // recurses into each of them before moving to the next slot. For example, with slot S1
        // holding B, B holding C, and slot S2 holding D, a search for C misses in S1's direct
        // list, finds C inside B, and never looks at S2. The root decorData itself is never
        // matched.
        foreach (var slot in decorData.SlotList)
        {
            foundDecor = slot.DecorationItemList.Find(d => d.GeneratedId == generatedId);
            if (foundDecor == null)
            {
                foreach (var childDecor in slot.DecorationItemList)
                {
                    foundDecor = childDecor.FindDecorationInFluxDecorationData(generatedId);
                    if (foundDecor != null)
                    {
                        break;
                    }
                }
            }
            if (foundDecor != null)
            {
                break;
            }
        }
        return foundDecor;
    }

    /// <summary>
    /// Find decoration data in room data or any other decoration data within
    /// </summary>
    /// <param name="roomData">Room where to find decoration item</param>
    /// <param name="generatedId">Unique decoration id</param>
    public static FluxRoomDecorationInfoData FindDecorationInFluxRoomData(this FluxRoomData roomData, string generatedId)
    {
        FluxRoomDecorationInfoData foundDecor = null;
        // Top-level decors are found directly by their dictionary key; nested ones need the
        // recursive search, which returns null if the id appears nowhere.
        if (roomData.Decors.ContainsKey(generatedId))
        {
            foundDecor = roomData.Decors[generatedId];
        }
        else
        {
            foreach (var decor in roomData.Decors)
            {
                foundDecor = decor.Value.FindDecorationInFluxDecorationData(generatedId);
                if (foundDecor != null)
                {
                    break;
                }
            }
        }
        return foundDecor;
    }
}
