/*
 * Holds a room's saved layout: its name, background tile settings, a display-name value and its
 * top-level decorations, any of which may nest more decorations through slots. FindDecorationItem
 * checks each top-level item and then searches its slots. GetDecorationItemList flattens the whole
 * tree and can keep only the items with a given name.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using FluxCore;

public class Room {
    [JsonIgnore]
    private RoomInfo _info;
    
    [JsonProperty("n")]
    public string Name;

    [JsonProperty("b")]
    public RoomBackground Background;
    
    /// <summary>
    /// Serialized data carrying a "dn" value replaces this default.
    /// </summary>
    [JsonProperty("dn")]
    public string DisplayName = "house.roomname.default";

    [JsonProperty("dis")]
    public List<DecorationItem> DecorationItems;
    
	/// <summary>
	/// Resolved from the house manager by file name on first access and cached. It is not
	/// serialized, and if the lookup returns null it is tried again on the next access.
	/// </summary>
	[JsonIgnore]
	public RoomInfo Info {
		get {
			if (_info == null) {
        		_info = ManagerBase<HouseManager>.Instance.roomInfoCollection.GetRoomByFileName(Name);
			}
			
			return _info;
		}
	}
	
    public Room() {
        DecorationItems = new List<DecorationItem>();
        Background = new RoomBackground();
    }

    public Room(string name) {
        DecorationItems = new List<DecorationItem>();
        Background = new RoomBackground();
		Name = name;
	}
	
    public bool CheckXml() {
        return
            !string.IsNullOrEmpty(Name) &&
            DecorationItems.TrueForAll(d => d.CheckXml());
    }
    
    /// <summary>
    /// Unlike DecorationItem.FindDecorationItemInSlots, this also tests the top-level items
    /// themselves. The loop breaks on the first hit, so the result is the first match in
    /// depth-first order, or null.
    /// </summary>
    public DecorationItem FindDecorationItem(int generatedDecorId) {
        DecorationItem decorResult = null;
        foreach (DecorationItem innerDecor in DecorationItems) {
            if (innerDecor.GeneratedId == generatedDecorId.ToString()) {
                decorResult = innerDecor;
            } else {
                decorResult = innerDecor.FindDecorationItemInSlots(generatedDecorId);
            }
            
            if (decorResult != null) {
                break;
            }
        }
        return decorResult;
    } 
	
	/// <summary>
	/// With a null name, every item at every depth is returned. With a name, only exact matches are
	/// returned, but the search still descends through containers that do not match. Example: a
	/// table holding two lamps in its slots gives 3 items unfiltered and 2 when filtered by the
	/// lamp's name.
	/// </summary>
	public List<DecorationItem> GetDecorationItemList(string decorName = null) {
		List<DecorationItem> decorListResult = new List<DecorationItem>();
        foreach (DecorationItem innerDecor in DecorationItems) {
            decorListResult.AddRange(CalculateContainedDecorationCount(innerDecor, decorName));
        }		
		return decorListResult;
	}
	
	public int GetItemCount(string decorName = null) {
		return GetDecorationItemList(decorName).Count;
	}
	
    /// <summary>
    /// Adds the container first when it matches, then its nested items in slot order (pre-order).
    /// </summary>
    private List<DecorationItem> CalculateContainedDecorationCount(DecorationItem containerItem, string decorName = null) {
		List<DecorationItem> decorListResult = new List<DecorationItem>();
		
        if (decorName == null || containerItem.Name == decorName) {
			decorListResult.Add(containerItem);
        }
		
        foreach (DecorationSlot slot in containerItem.Slots) {
            foreach (DecorationItem innerItem in slot.Decorations) {
                decorListResult.AddRange(CalculateContainedDecorationCount(innerItem, decorName));
            }
        }
		
		return decorListResult;
    }
}
