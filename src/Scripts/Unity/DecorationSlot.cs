/*
 * Represents one named attachment point on a decoration together with the decorations placed in
 * it. Its record constructor builds nested DecorationItems, which build their own slots in turn,
 * so the two classes recurse into each other.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using FluxCore;

public class DecorationSlot {
    [JsonProperty("n")]
    public string Name;
	
    [JsonProperty("p")]
    public Vector2 Position;

    [JsonProperty("dcs")]
    public List<DecorationItem> Decorations;

    public DecorationSlot() {
        Decorations = new List<DecorationItem>();
    }

    public DecorationSlot(FluxRoomDecorationSlotData slotData) {
        Name = slotData.Name;
        Decorations = new List<DecorationItem>();

        foreach (FluxRoomDecorationInfoData dInfo in slotData.DecorationItemList) {
            Decorations.Add(new DecorationItem(dInfo));
        }
    }

    public bool CheckXml() {
        return
            !string.IsNullOrEmpty(Name) && 
            Decorations.TrueForAll(d => d.CheckXml());
    }    
}
