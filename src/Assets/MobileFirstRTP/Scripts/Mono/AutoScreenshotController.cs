/*
 * Drives an automatic capture loop. Start reads scene parameters to pick an item type and filter,
 * builds filteredList, and after two seconds places the first item. Each placement sets
 * nextItemReady. LateUpdate sees the flag and starts CaptureItemScreenShot, which renders through
 * a black-background and a white-background copy of the main camera, derives a transparent image
 * from the two, saves it as PNG and calls PlaceNextItem again. When the list runs out,
 * anti-aliasing is restored and the room is changed.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class AutoScreenshotController : MonoBehaviour {

	/// <summary>
	/// Decoration instance now on screen; it is destroyed in PlaceNextItem before the next
	/// decoration is created.
	/// </summary>
	public GameObject currentItem;
	/// <summary>
	/// Name of the last placed item. It becomes the PNG file name, and for customizable items it is
	/// used to find and deactivate the previous item.
	/// </summary>
	public string currentItemName;
	public GeneralItemType itemType = GeneralItemType.Decoration;
	/// <summary>
	/// Overwritten in Start with the item-type parameter plus "Screenshot"; it is taken relative to
	/// persistentDataPath.
	/// </summary>
	public string screenshotFolder = string.Empty;

	private CharacterConfigController configController;
	/// <summary>
	/// Anti-aliasing level from before Start raised it to 8; it is written back when the list is
	/// exhausted.
	/// </summary>
	int prevAntialiasingSetting;
	/// <summary>
	/// Index into filteredList of the next item to place; it advances only once a placement has
	/// finished.
	/// </summary>
	private int itemIndex = 0;
	/// <summary>
	/// Set by a placement once its item is in the scene and cleared by LateUpdate, so each item
	/// starts exactly one capture.
	/// </summary>
	private bool nextItemReady = false;
	private Camera mainCam;
	private Camera blackCam;
	private Camera whiteCam;
	private GameObject blackCamGameObject;
	private GameObject whiteCamGameObject;
	private Texture2D textureBlack;
	private Texture2D textureWhite;
	private Texture2D textureTransparentBackground;
	private int screenWidth;
	private int screenHeight;
	private GameObject scCharacterGO;
	private List<ItemBase> filteredList;

	/// <summary>
	/// Waits 1.5 s for the item to settle, then runs each render, the alpha calculation and the
	/// save after a WaitForEndOfFrame. The previous PNG is written before the next item is placed,
	/// so currentItemName still matches the captured image.
	/// </summary>
	private IEnumerator CaptureItemScreenShot ()
	{
		yield return new WaitForSeconds(1.5F);
		yield return new WaitForEndOfFrame ();
		RenderCamToTexture(blackCam, textureBlack);
		yield return new WaitForEndOfFrame ();
		RenderCamToTexture(whiteCam, textureWhite);
		yield return new WaitForEndOfFrame ();
		CalculateOutputTexture();
		yield return new WaitForEndOfFrame ();
		SavePng(currentItemName);
		yield return new WaitForSeconds(0.5F);
		yield return new WaitForEndOfFrame ();
		PlaceNextItem();
	}

	/// <summary>
	/// Sizes all three textures to the screen at startup. The two captures are RGB24 because only
	/// their colour is read; the output is ARGB32 so it can hold the computed alpha.
	/// </summary>
	private void CacheAndInitialiseFields()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		textureBlack = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
		textureWhite = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
		textureTransparentBackground = new Texture2D(screenWidth, screenHeight, TextureFormat.ARGB32, false);
	}

	/// <summary>
	/// Both cameras copy every setting of the main camera and differ only in background colour, so
	/// the two captures differ only where background shows through.
	/// </summary>
	private void CreateBlackAndWhiteCameras()
	{
		whiteCamGameObject = new GameObject();
		whiteCamGameObject.name = "White Background Camera";
		whiteCam = whiteCamGameObject.AddComponent<Camera>();
		whiteCam.CopyFrom(mainCam);
		whiteCam.backgroundColor = Color.white;
		whiteCamGameObject.transform.SetParent(gameObject.transform, true);

		blackCamGameObject = new GameObject();
		blackCamGameObject.name = "Black Background Camera";
		blackCam = blackCamGameObject.AddComponent<Camera>();
		blackCam.CopyFrom(mainCam);
		blackCam.backgroundColor = Color.black;
		blackCamGameObject.transform.SetParent(gameObject.transform, true);
	}

	/// <summary>
	/// Must build the same path as SavePng, or the PNG writes would target a folder that was never
	/// created.
	/// </summary>
	private void CreateNewFolderForScreenshots(string folderName)
	{

		var folderPath = Application.persistentDataPath.ToString() + Path.DirectorySeparatorChar + folderName;

		if ( !Directory.Exists(folderPath) )
			Directory.CreateDirectory(folderPath);
	}

	private void LateUpdate()
	{
		if (nextItemReady) {
			// The flag is cleared before the coroutine starts, so later frames do not start a
			// second capture for the same item.
			nextItemReady = false;
			StartCoroutine (CaptureItemScreenShot ());
		}
	}

	/// <summary>
	/// Parents the character under the object tagged "Decorations" at a fixed local offset. The
	/// 180° turn here plus the 180° turn in Start add up to 360°, so the character ends at its
	/// original facing. The config controller fetched here is what the customizable placement and
	/// the final cleanup use.
	/// </summary>
	private void PrepareCharacter()
	{
		scCharacterGO.transform.parent = GameObject.FindGameObjectWithTag ("Decorations").transform;
		scCharacterGO.transform.localPosition = new Vector3 (0, -0.35f, -1.75f);
		scCharacterGO.transform.Rotate (new Vector3 (0, 180, 0));
		
		StartCoroutine (StopAnimation());
		
		configController = scCharacterGO.GetComponent<CharacterConfigController> ();
	}

	/// <summary>
	/// Enables the camera only for one manual Render, copies the screen into tex, then disables it
	/// again.
	/// </summary>
	void RenderCamToTexture(Camera cam, Texture2D tex)
	{
		cam.enabled = true;
		cam.Render();
		WriteScreenImageToTexture(tex);
		cam.enabled = false;
	}

	void SavePng(string itemName)
	{
		// The file is named after the item, so a second capture of the same name overwrites the
		// earlier PNG.
		string folderPath = Application.persistentDataPath.ToString() + Path.DirectorySeparatorChar + screenshotFolder;
		string filepath = string.Format("{0}/{1}.png", folderPath, itemName);

		File.WriteAllBytes(filepath, textureTransparentBackground.EncodeToPNG());
	}

	// Use this for initialization
	IEnumerator Start () 
	{

		prevAntialiasingSetting = QualitySettings.antiAliasing;
		QualitySettings.antiAliasing = 8;

		ManagerBase<CharacterManager>.Instance.EnableCharacter(true);
		scCharacterGO = ManagerBase<CharacterManager>.Instance.character;
		scCharacterGO.transform.Rotate(new Vector3(0, 180, 0));
		scCharacterGO.transform.localScale = Vector3.one;

		// If the parameter is null or empty, the inspector value of itemType is kept and the
		// folder becomes just "Screenshot". A value that names no GeneralItemType makes Enum.Parse
		// throw.
		string itemFilter = ManagerBase<GameManager>.Instance.GetSceneParameter<string>("ScreenshotItemType");

		if (!string.IsNullOrEmpty(itemFilter))
		{
			itemType = (GeneralItemType)System.Enum.Parse(typeof(GeneralItemType), itemFilter);
		}

		Debug.Log("AutoScreenShot --> ItemType --> " + itemFilter);
		screenshotFolder = itemFilter + "Screenshot";

		mainCam = this.gameObject.GetComponent<Camera>();

		CreateBlackAndWhiteCameras();
		CreateNewFolderForScreenshots (screenshotFolder);
		CacheAndInitialiseFields();

		// Decorations are shot without the character. The other three types keep the character,
		// which the item is put on.
		if (itemType == GeneralItemType.Decoration)
		{
			ManagerBase<CharacterManager>.Instance.EnableCharacter(false);
			FilterDecorations();
		}
		else if (itemType == GeneralItemType.Dress)
		{
			FilterDresses();
			PrepareCharacter();
		}
		else if (itemType == GeneralItemType.BodyPart)
		{
			FilterBodyParts();
			PrepareCharacter();
		}
		else if (itemType == GeneralItemType.CustomizableItemSet)
		{
			FilterCustomizableItemSets();
			PrepareCharacter();
		}

		gameObject.AddComponent<SceneLoadingObserver>().SetObjectsToLoad(0);


		// Gives the scene two seconds before the first item is placed.
		yield return new WaitForSeconds(2.0f);

		PlaceNextItem();
	}

	/// <summary>
	/// Plays the idle clip for a tenth of a second and stops it, leaving the character frozen in
	/// that pose for every shot.
	/// </summary>
	private IEnumerator StopAnimation() {
		Animation animComp = scCharacterGO.GetComponent<Animation>();
		animComp.Play("idle_default");
		yield return new WaitForSeconds(0.1f);
		animComp.Stop();
	}

	void WriteScreenImageToTexture(Texture2D tex)
	{
		// Copies the whole screen rectangle from the active render target into tex at its origin;
		// Apply uploads the change.
		tex.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
		tex.Apply();
	}

	/// <summary>
	/// Strips the known prefixes and takes the first "_" segment as the part type. For example,
	/// "evlevo_bodypart_nose_big" becomes "nose_big", so the type is "nose": the base ear is shown
	/// and the base nose hidden so the new nose is not covered. Ear, hat and hair do the reverse,
	/// any other type shows both bases, and a foot also gets the naked leg. Each activation is
	/// waited on before the next step.
	/// </summary>
	public IEnumerator PlaceNextCustomizableItem ()
	{
		CustomizableItem cItem = filteredList[itemIndex] as CustomizableItem;
		var partName = cItem.ItemInfo.Name.Replace ("evlevo_", string.Empty).Replace ("bodypart_", string.Empty).Replace("dress_", string.Empty).Replace ("_customset_", string.Empty);

		CustomizableItem earBase = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem> ("evlevo_bodypart_ear_base");
		CustomizableItem noseBase = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem> ("evlevo_bodypart_nose_base");

		CustomizableItem legNaked = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>("evlevo_dress_leg_naked");
		
		string cType = partName.Split (new string[] {"_"}, System.StringSplitOptions.None) [0];
		if (cType == "ear" || cType == "hat" || cType == "hair") {
			yield return configController.DeactivateItem (earBase);
			yield return configController.ActivateItem (noseBase, ColorType.None, true);
		} else if (cType == "nose") {
			yield return configController.ActivateItem (earBase, ColorType.None, true);	
			yield return configController.DeactivateItem (noseBase);
		} else {
			yield return configController.ActivateItem (earBase, ColorType.None, true);
			yield return configController.ActivateItem (noseBase, ColorType.None, true);
		}

		if (cType == "foot") {
			yield return configController.ActivateItem (legNaked, ColorType.None, true);
		}

		// The previous item, if it can still be found, is taken off, and one second passes before
		// the new one goes on.
		if (currentItemName != null) {
			CustomizableItem ci = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(currentItemName);
			if (ci != null)
			{
				yield return configController.DeactivateItem(ci);
			}
			yield return new WaitForSeconds (1);
		}
		yield return configController.ActivateItem (cItem, ColorType.None, true);

		currentItemName = cItem.ItemInfo.Name;
		Debug.Log ("CustomizableItem --> " + cItem.ItemInfo.Name);
		// The flag and name are set only after activation completes, so the capture sees the new
		// item in place.
		nextItemReady = true;

		itemIndex++;
	}

	#region NDGG

	/// <summary>
	/// Waits for the character reset to finish before leaving the room.
	/// </summary>
	IEnumerator ChangeRoom () {
		yield return configController.ResetCharacter();
		ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room);
	}

	/// <summary>
	/// Creates the decoration asynchronously; all positioning and flag setting happen in the
	/// callback once the object exists. Wall items are turned 45° and lose their "Shadow" child
	/// immediately, so it is gone before the capture. Floor decorations are tilted by (30, 25, 15).
	/// </summary>
	void PlaceNextDecorationItem ()
	{
		Decoration decor = filteredList[itemIndex] as Decoration;

		StartCoroutine(ManagerBase<StorageManager>.Instance.CreateDecoration(decor, null, false, null,
			decorGO => {
				currentItem = decorGO;
				currentItem.GetComponent<DecorationItemController>().isDIYComplete = true;
						
				if (decor.Type == DecorationType.Wall)
				{
					currentItem.transform.Rotate(0, 45, 0);
					DestroyImmediate(currentItem.transform.FindChild("Shadow").gameObject);
				}
				else if (decor.Type == DecorationType.FloorDecoration)
				{
					currentItem.transform.Rotate(30, 25, 15);
				}

				currentItem.transform.localPosition = Vector3.zero;
						
				currentItemName = decor.ItemInfo.Name;

				nextItemReady = true;
				// The index advances inside the callback, so it stays put until the decoration has
				// actually been created.
				itemIndex++;
			}
		));
	}

	#endregion

	private void PlaceNextItem ()
	{
		if (filteredList.Count > itemIndex)
		{
			if (itemType == GeneralItemType.Decoration)
			{
				// Removes the previous decoration so each shot holds a single item.
				Destroy(currentItem);
				PlaceNextDecorationItem();
			}
			else if (itemType == GeneralItemType.BodyPart ||
			         itemType == GeneralItemType.Dress ||
			         itemType == GeneralItemType.CustomizableItemSet)
			{
				StartCoroutine(PlaceNextCustomizableItem());
			}
		}
		else
		{
			QualitySettings.antiAliasing = prevAntialiasingSetting;
			// configController is set only by PrepareCharacter, so this branch runs for
			// character-based types and the other for decorations.
			if (configController != null) {
				configController.ClearInactives ();
				StartCoroutine (ChangeRoom ());
			} else {
				ManagerBase<HouseManager>.Instance.ChangeRoom (string.Empty, RoomType.Room);
			}
		}
	}

	/// <summary>
	/// Recovers alpha and colour per pixel from the two captures. A pixel of colour C and opacity a
	/// reads a·C over black and a·C + (1 − a) over white, so white − black = 1 − a, and the black
	/// capture divided by a gives C. Example: C = 0.4, a = 0.5 reads 0.2 over black and 0.7 over
	/// white; the difference is 0.5, alpha = 0.5 and colour = 0.2 / 0.5 = 0.4. Bare background
	/// reads 0 and 1, giving alpha 0 and a clear pixel. Only the red channel is used to find alpha.
	/// </summary>
	void CalculateOutputTexture()
	{
		for (int y = 0; y < textureTransparentBackground.height; ++y)
		{
			for(int x = 0; x < textureTransparentBackground.width; ++x )
			{
				float alpha = textureWhite.GetPixel((int)x, (int)y).r - textureBlack.GetPixel((int)x, (int)y).r;
				alpha = 1.0f - alpha;
				Color color;
				if( alpha == 0 )
				{
					color = Color.clear;
				}
				else
				{
					color = textureBlack.GetPixel((int)x, (int)y) / alpha;
				}
				// Sets the computed alpha, replacing the alpha that the division changed.
				color.a = alpha;
				textureTransparentBackground.SetPixel(x, y, color);
			}
		}
	}

	#region Filtering

	private void FilterDecorations()
	{
		FilterItemBaseList(ManagerBase<StorageManager>.Instance.decorItemCollection.DecorationList.Cast<ItemBase>().ToList());
	}

	private void FilterDresses()
	{
		// Leg and body dresses are left out of the list.
		FilterItemBaseList(ManagerBase<WardrobeManager>.Instance.dressCollection.DressList.FindAll(d => d.Type != DressType.Leg && d.Type != DressType.Body).Cast<ItemBase>().ToList());
	}

	private void FilterBodyParts()
	{
		// Skin body parts are left out of the list.
		FilterItemBaseList(ManagerBase<WardrobeManager>.Instance.bodyPartCollection.BodyPartList.FindAll(bp => bp.Type != BodyPartType.Skin).Cast<ItemBase>().ToList());
	}

	private void FilterCustomizableItemSets()
	{
		FilterItemBaseList(ManagerBase<WardrobeManager>.Instance.customizableItemSetCollection.CustomizableItemSetList.Cast<ItemBase>().ToList());
	}

	private void FilterItemBaseList(List<ItemBase> itembaseList)
	{
		string filterType = ManagerBase<GameManager>.Instance.GetSceneParameter<string>("FilterType");
		string sFilterValue = ManagerBase<GameManager>.Instance.GetSceneParameter<string>("FilterValue");

		// FilterType must name a ScreenShotFilterType, otherwise Enum.Parse throws. For Name and
		// MinId a null FilterValue keeps the whole list; NoThumbnail always filters and uses the
		// value only to narrow further.
		ScreenShotFilterType sft = (ScreenShotFilterType)System.Enum.Parse(typeof(ScreenShotFilterType), filterType);

		switch (sft)
		{
			case ScreenShotFilterType.Name:
				if (sFilterValue != null)
				{
					// Case-sensitive substring match on the item name.
					filteredList = itembaseList.FindAll(ib => ib.ItemInfo.Name.Contains(sFilterValue)).Cast<ItemBase>().ToList();
				}
				else {
					filteredList = itembaseList.Cast<ItemBase>().ToList();
				}
				break;
			case ScreenShotFilterType.MinId:
				if (sFilterValue != null)
				{
					// int.Parse throws on a value that is not a number; items with an id equal to
					// or above it are kept.
					int minItemId = int.Parse (sFilterValue);
					filteredList = itembaseList.FindAll(ib => ib.ItemInfo.Id >= minItemId).Cast<ItemBase>().ToList();
				}
				else {
					filteredList = itembaseList.Cast<ItemBase>().ToList();
				}
				break;
			case ScreenShotFilterType.NoThumbnail:
				// Keeps items whose thumbnail is the placeholder sprite or cannot be found in the
				// loaded bundles.
				filteredList = itembaseList.FindAll(ib => ib.ItemInfo.Thumbnail.SpriteName == "NoThumbnailIcon" || !ManagerBase<AtlasManager>.Instance.CheckThumbnailExistsInBundles(ib.ItemInfo.Thumbnail)).Cast<ItemBase>().ToList();
				if (sFilterValue != null)
				{
					filteredList = filteredList.FindAll(ib => ib.ItemInfo.Name.Contains(sFilterValue)).Cast<ItemBase>().ToList();
				}
				break;
		}

		Debug.Log ("AutoScreenShot --> Filtered Item List --> " + filteredList.Count);
	}
	#endregion Filtering
}
