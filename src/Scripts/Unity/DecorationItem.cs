/*
 * Holds one placed decoration as a JSON-serializable tree in which each item owns a list of slots
 * and each slot owns further items, so nesting can go to any depth. An item is built either from a
 * stored room-decoration record or from a live scene object. The record path copies the slot list
 * recursively through DecorationSlot. The scene path reads the object's controller and walks its
 * children tagged Slot and Decoration. CheckXml and FindDecorationItemInSlots both recurse through
 * the same item, slot, item chain.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using FluxCore;

public class DecorationItem {
    /// <summary>
    /// These short JSON keys set the serialized form, so renaming one stops data already saved
    /// under the old key from mapping onto its field.
    /// </summary>
    [JsonProperty("d")]
    public int Durability;
	
    [JsonProperty("gi")]
    public string GeneratedId;
	
    [JsonProperty("idc")]
    public bool isDIYComplete;
		
    [JsonProperty("n")]
    public string Name;
	
    [JsonProperty("p")]
    public Vector3 Position;
	
    [JsonProperty("s")]
    public Vector3 Scale;

    [JsonProperty("sl")]
    public List<DecorationSlot> Slots;
	
    /// <summary>
    /// Leaves Slots empty rather than null, so CheckXml and the slot searches can iterate it even
    /// when no slots are ever added.
    /// </summary>
    public DecorationItem() {
        Slots = new List<DecorationSlot>();
    }

    public DecorationItem(FluxRoomDecorationInfoData rInfo) {
		GeneratedId = rInfo.GeneratedId;
		Name = rInfo.Name;
        Position = new Vector3(rInfo.PositionX, rInfo.PositionY, rInfo.PositionZ);
        Scale = new Vector3(rInfo.ScaleX, rInfo.ScaleY, rInfo.ScaleZ);
        Durability = rInfo.Durability;
        // Converting with Convert.ToBoolean means the record's stored flag does not have to be a
        // bool.
        isDIYComplete = System.Convert.ToBoolean(rInfo.IsDIYComplete);
        
        Slots = new List<DecorationSlot>();
        // Each slot record builds a DecorationSlot, which builds its own DecorationItems through
        // the record constructor above, so the whole nested tree is copied.
        foreach (FluxRoomDecorationSlotData sInfo in rInfo.SlotList) {
            Slots.Add(new DecorationSlot(sInfo));
        }
    }
    
    public DecorationItem(GameObject go) {
        DecorationItemController diController = go.GetComponent<DecorationItemController>();
        GeneratedId = diController.generatedId;
		Name = diController.decorationDetails.ItemInfo.Name;
        Position = go.transform.position;
        Scale = go.transform.localScale;
        DecorationDurability durability = go.GetComponent<DecorationDurability>();
        // Objects without a DecorationDurability component get durability 0, which still passes
        // CheckXml's Durability >= 0 test.
        Durability = 0;
        if (durability != null) {
            Durability = durability.currentDurability;
        }
        isDIYComplete = diController.isDIYComplete;
        
        Slots = new List<DecorationSlot>();
        // FindSlots appends to Slots, so the list has to exist before this call.
        FindSlots(go.transform);
    }
    
    /// <summary>
    /// True only when the name is set, every scale axis is positive, durability is not negative and
    /// every slot, and so every nested item, passes as well. An item with no slots is judged on its
    /// own fields alone.
    /// </summary>
    public bool CheckXml() {
        return
            !string.IsNullOrEmpty(Name) &&
            Scale.x > 0 && Scale.y > 0 && Scale.z > 0 && Durability >= 0 &&
            Slots.TrueForAll(s => s.CheckXml());
    }

    /// <summary>
    /// Depth-first search below this item that does not test the item itself. Ids are compared as
    /// text against generatedId.ToString(), so 42 matches only the string "42" and not "042".
    /// Returns the first match, or null.
    /// </summary>
    public DecorationItem FindDecorationItemInSlots(int generatedId) {
        DecorationItem decorResult = null;
        foreach (DecorationSlot slot in Slots) {
            foreach (DecorationItem innerDecor in slot.Decorations) {
                if (innerDecor.GeneratedId == generatedId.ToString()) {
                    decorResult = innerDecor;
                } else {
                    decorResult = innerDecor.FindDecorationItemInSlots(generatedId);
                }
                
                // Returning at the first hit matters, because otherwise the next sibling would
                // overwrite decorResult with its own result.
                if (decorResult != null) {
                    return decorResult;
                }
            }
        }
        return decorResult;
    }

    /// <summary>
    /// Only direct children tagged Slot become slots, and only their direct children tagged
    /// Decoration become items. Each such item's constructor calls FindSlots again, which gives the
    /// recursion. A slot's Position keeps only the world x and y.
    /// </summary>
    public void FindSlots(Transform t) {
        foreach (Transform child in t) {
            if (child.CompareTag("Slot")) {
                DecorationSlot slot = new DecorationSlot();
                slot.Position = new Vector2(child.position.x, child.position.y);
                slot.Name = child.name;
                foreach (Transform slotChild in child.transform) {
                    if (slotChild.CompareTag("Decoration")) {
                        DecorationItem innerDecor = new DecorationItem(slotChild.gameObject);
                        slot.Decorations.Add(innerDecor);
                    }
                }
                Slots.Add(slot);
            }
        }
    }
}
