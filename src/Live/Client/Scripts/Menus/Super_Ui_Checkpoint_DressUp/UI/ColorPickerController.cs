/*
 * Lets the player choose hue buttons and a color-overlay toggle for the character part that
 * matches the item selected in the wardrobe. Changes are previewed on that part's shared material
 * and saved per item name. Start loads the saved collection and builds colorCount buttons with
 * evenly spaced hues. When the wardrobe reports a selection, ItemSelected resolves the part
 * controller and the item's color entry, and RefreshButtonStates updates the ticks and the overlay
 * toggle. Save rebuilds that entry from the selected buttons and the toggle, then writes the whole
 * collection back under the key it was loaded from.
 */
using UnityEngine;
using FluxCore;

public class ColorPickerController : BaseUI, ICustomizableItemSubscriber, ISubscriber
{
	public UILabel selectedItemLabel;
	public UISprite colorOverlayTick;

	private UIGrid grid;

	/// <summary>
	/// Set by ItemSelected to the part whose item id matches the selection. While it is null, every
	/// action below returns early.
	/// </summary>
	private CharacterPartController charPartController;

	private CharacterPartColorInfoCollection colorInfoCollection;
	/// <summary>
	/// The entry inside colorInfoCollection for the selected item's name. Save changes it in place,
	/// so it reaches disk only because the collection holds this same object.
	/// </summary>
	private CharacterPartColorInfo activeColorInfo;

	public int colorCount = 8;

	private System.Collections.Generic.List<CharacterPartColorPickerUI> colorPickerList = new System.Collections.Generic.List<CharacterPartColorPickerUI>();

	private MaterialInfo colorOverlayMatInfo = new MaterialInfo
	{
		ShaderInfo = new ShaderInfo(ShaderType.UnlitColored, new string[]
		{
			"Red",      "255",
			"Green",    "255",
			"Blue",     "0",
			"Alpha",    "255",
			"Saturation", "360",
		})
	};

	private MaterialInfo defaultMatInfo = new MaterialInfo
	{
		ShaderInfo = new ShaderInfo(ShaderType.UnlitColored, new string[]
		{
			"Red",      "255",
			"Green",    "255",
			"Blue",     "255",
			"Alpha",    "255",
			"Saturation", "360",
			"Hue",      "0"
		})
	};

	void Start()
	{
		Init();
		colorInfoCollection = colorInfoCollection = JsonSupport.LoadFromPersistent<CharacterPartColorInfoCollection>("CharacterColorInfo", true, null);

		grid = this.gameObject.GetComponentInChildren<UIGrid>();
		// With colorCount 8 the step is 45, giving hues 0, 45, ... 315. With 7, integer division
		// gives 51, so the last hue is 306.
		int hueStep = 360 / colorCount;

		for (int i = 0; i < colorCount; i++)
		{
			CreateMenuItem(i, hueStep);
		}

		grid.Reposition();
	}

	private void CreateMenuItem(int index, int hueStep)
	{
		GameObject item = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Menu/DressUp/ColorButton"));
		item.name = "ColorButton_" + index;
		Util.SetUiParent(item, grid.gameObject);

		CharacterPartColorPickerUI iUI = item.GetComponent<CharacterPartColorPickerUI>();

		if (iUI != null)
		{
			// Hue and the one-based title both come from the index, so button 0 shows "1" and has
			// hue 0.
			iUI.hueValue = index * hueStep;
			iUI.SetTitle((index + 1).ToString());
			// Only buttons that carry the picker component are tracked, and only tracked buttons
			// take part in ticks and Save.
			colorPickerList.Add(iUI);
		}
	}

	public void AddColorOverlay()
	{
		if (charPartController != null)
		{
			SkinnedMeshRenderer renderer = charPartController.GetComponent<SkinnedMeshRenderer>();

			if (renderer == null)
			{
				UnityEngine.Debug.LogError("SkinnedMesh is null");
				return;
			}

			// The tick's active state is the overlay-on flag. If it is showing, the default
			// material is reapplied to remove the overlay; otherwise the overlay material is
			// applied. The tick is then flipped to match.
			if (colorOverlayTick.gameObject.activeSelf)
			{
				renderer.sharedMaterial.PrepareMaterial(defaultMatInfo, true);
			}
			else
			{
				renderer.sharedMaterial.PrepareMaterial(colorOverlayMatInfo, true);
			}

			renderer.sharedMaterial.RefreshMaterialShader();
			colorOverlayTick.gameObject.SetActive(!colorOverlayTick.gameObject.activeSelf);
		}
	}

	public void ChangeColorButtonClicked(CharacterPartColorPickerUI source, MaterialInfo colorMatInfo)
	{
		if (charPartController != null)
		{
			SkinnedMeshRenderer renderer = charPartController.GetComponent<SkinnedMeshRenderer>();

			if (renderer == null)
			{
				UnityEngine.Debug.LogError("SkinnedMesh is null");
				return;
			}

			// This only previews the color; nothing is recorded until Save reads the buttons'
			// selected flags.
			renderer.sharedMaterial.PrepareMaterial(colorMatInfo, false);
			renderer.sharedMaterial.RefreshMaterialShader();
		}
	}

	public void Save()
	{
		if (charPartController == null)
		{
			TweenHelper.CreateTween().SetLocalizationKey("[ff0000ff]Active Selection is null");
			return;
		}

		// At most five selected buttons are allowed; six or more aborts before the stored entry is
		// touched.
		int selectedCount = 0;
		foreach (CharacterPartColorPickerUI iUI in colorPickerList)
		{
			if (iUI.isSelected)
			{
				selectedCount++;
			}
		}

		if (selectedCount > 5)
		{
			TweenHelper.CreateTween().SetLocalizationKey("[ff0000ff]Max selection limit is 5");
			return;
		}

		// The stored list is replaced, not merged. After clearing, it holds exactly the materials
		// of the currently selected buttons, plus the current overlay flag.
		activeColorInfo.ColorInfoList.Clear();
		activeColorInfo.IsColorOverlayActive = colorOverlayTick.gameObject.activeSelf;
		foreach (CharacterPartColorPickerUI iUI in  colorPickerList)
		{
			if (iUI.isSelected)
			{
				activeColorInfo.ColorInfoList.Add(new ColorInfo(iUI.colorMatInfo));
			}
		}

		if (activeColorInfo.ColorInfoList.Count > 5)
		{
			TweenHelper.CreateTween().SetLocalizationKey("[ff0000ff]Max selection limit is 5");
			return;
		}

		// The entire collection is written, including entries created for items that were only
		// browsed.
		JsonSupport.Save<CharacterPartColorInfoCollection>("CharacterColorInfo", colorInfoCollection, true);

		TweenHelper.CreateTween().SetLocalizationKey("[00ff00ff]Successfully saved!!!");
	}

	private void RefreshSelectedItemLabel(string itemName)
	{
		if (selectedItemLabel != null)
		{
			selectedItemLabel.text = itemName;
		}
	}

	//-------------------------------------------------------------------------------------------
	// Subscribe & Unity Delegates
	public void Subscribe()
	{
		ManagerBase<WardrobeManager>.Instance.AddDelegate(this, WardrobeEventType.CustomizableItemSelected);
	}

	public void CancelSubscription()
	{
		if (ManagerBase<WardrobeManager>.IsManagerActive())
		{
			ManagerBase<WardrobeManager>.Instance.RemoveDelegate(this, WardrobeEventType.CustomizableItemSelected);
		}
	}

	// ICustomizableItemSubscriber     
	public void CustomizableItemBought(CustomizableItem cItem)
	{
		
	}

	public void CustomizableItemDeselected(CustomizableItem cItem, bool onlyRefresh)
	{

	}

	public void CustomizableItemSelected(CustomizableItem cItem)
	{
		StartCoroutine(ItemSelected(cItem));
	}

	private System.Collections.IEnumerator ItemSelected(CustomizableItem cItem)
	{
		// Waits one frame, then yields on the config controller's IsReady result before searching
		// the part controllers.
		yield return new WaitForEndOfFrame();
		yield return ManagerBase<CharacterManager>.Instance.charConfigController.IsReady();

		// State is cleared and the buttons are refreshed with a null entry first, so a rejected
		// item leaves nothing editable on screen.
		charPartController = null;
		activeColorInfo = null;

		RefreshButtonStates();

		if (cItem.IsTypeOf(BodyPartType.Skin))
		{
			TweenHelper.CreateTween().SetLocalizationKey("[ff0000ff]You cannot select this item");
			yield break;
		}

		if (cItem.IsTypeOf(BodyPartType.Nose) || cItem.IsTypeOf(BodyPartType.Ear))
		{
			BodyPart bPart = cItem.ConvertItem<BodyPart>();

			if (bPart.IsColorChangeWithSkin())
			{
				TweenHelper.CreateTween().SetLocalizationKey("[ff0000ff]You cannot select this item");
				yield break;
			}
		}

		int itemId = cItem.ItemInfo.Id;
		// For an item set, the part controller is looked up by the first sub-item whose dress type
		// is Body. If none matches, the set's own id is used.
		if (cItem.IsTypeOf(CustomizableItemType.CustomizableItemSet))
		{
			foreach (int subItemId in cItem.ConvertItem<CustomizableItemSet>().ItemList)
			{
				if (ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(subItemId).IsTypeOf(DressType.Body))
				{
					itemId = subItemId;
					break;
				}
			}
		}

		charPartController = ManagerBase<CharacterManager>.Instance.charConfigController.partControllerList.Find((CharacterPartController cp) => (cp.charPart.itemBase.ItemInfo.Id == itemId));
		// Entries are keyed by the selected item's name, even when the part was resolved through a
		// set's sub-item.
		activeColorInfo = colorInfoCollection.GetColorInfo(cItem.ItemInfo.Name);

		if (activeColorInfo == null)
		{
			activeColorInfo = new CharacterPartColorInfo();
			activeColorInfo.ItemId = cItem.ItemInfo.Id;
			activeColorInfo.ItemName = cItem.ItemInfo.Name;
			activeColorInfo.ItemType = cItem.ItemInfo.Type.ToString();

			// The new empty entry joins the collection immediately, so the next Save persists it
			// even with no colors chosen.
			colorInfoCollection.AddColorInfo(activeColorInfo);
		}

		RefreshButtonStates(cItem.ItemInfo.Name);
	}

	private void RefreshButtonStates(string itemName = "")
	{
		RefreshSelectedItemLabel(itemName);

		foreach (CharacterPartColorPickerUI iUI in colorPickerList)
		{
			iUI.RefreshTick(activeColorInfo);
		}

		if (activeColorInfo != null)
		{
			colorOverlayTick.gameObject.SetActive(activeColorInfo.IsColorOverlayActive);
		}
	}
}
