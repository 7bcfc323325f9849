/*
 * Drives a character dress-up scene in both its regular and first-time variants, which Awake tells
 * apart by the active scene name. Start adds the character, disables touch, and finds the camera
 * controller and the platform. In the first-time scene it also counts the custom sets per gender
 * and then preloads each set's materials and models frame by frame. The button handlers randomize
 * or reset the character through the character manager's config controller and log an action code.
 * The first-time handlers also play a turnaround effect. Random picks avoid recently used sets for
 * each gender until all of them have been used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.localization;
using FluxCore;

public class StyleShop : MonoBehaviour {	
	private bool isFirstScene = false;
	private DressUpCameraController cameraController;
	/// <summary>
	/// Number of custom sets for each gender; Start fills it only in the first-time scene.
	/// </summary>
	private readonly Dictionary<GenderType, int> cSetCountDict = new Dictionary<GenderType, int>();
	private GenderType gender;
	private GenderType lastCustomEvlevoGender;
	/// <summary>
	/// A value of -1 means no random set has been applied yet, and the randomize callback sets it.
	/// </summary>
	private int lastCustomEvlevoId = -1;
	private DressUpPlatform platform;
	/// <summary>
	/// Per-gender lists of set ids already shown, which are passed to the randomizer. Both genders
	/// are present from the start, so a lookup by gender always finds a list.
	/// </summary>
	private readonly Dictionary<GenderType, List<int>> usedRandomCharSets = new Dictionary<GenderType, List<int>>
	{
		{GenderType.Male, new List<int>()},
		{GenderType.Female, new List<int>()},
	};

	/// <summary>
	/// Needs both the platform and the config controller to be ready; a click before then does
	/// nothing.
	/// </summary>
	public void FirstTimeRandomCharacterButtonClicked()
	{
		if (!IsPlatformReady())
		{
			return;
		}
		RandomizeCharacter();
		
	    TurnAroundEffect();

		SingletonComponent<LogManager>.Instance.logAction(3104000);
	}

	public void FirstTimeResetCharacterButtonClicked()
	{
		if (!IsPlatformReady())
		{
			return;
		}
		cameraController.CategoryChanged("Reset");
		StartCoroutine(ManagerBase<CharacterManager>.Instance.charConfigController.ResetCharacter());
		
		TurnAroundEffect();
		
		SingletonComponent<LogManager>.Instance.logAction(3105000);
	}
	
	public bool IsPlatformReady()
	{
		return (platform.IsReady() && ManagerBase<CharacterManager>.Instance.charConfigController.IsReady());
	}
	
	public void ResetCharacterButtonClicked()
	{
		if (!ManagerBase<CharacterManager>.Instance.charConfigController.IsReady())
		{
			return;
		}
		
		cameraController.CategoryChanged("Reset");
		
		StartCoroutine(ManagerBase<CharacterManager>.Instance.charConfigController.ResetCharacter());
		
		SingletonComponent<LogManager>.Instance.logAction(2211000);
	}
	
	public void SetGender(GenderType selectedGender) {
		gender = selectedGender;
	}

	/// <summary>
	/// Records an id once, and when the list reaches the gender's total it is cleared so every set
	/// is eligible again. Example: with 3 female sets, adding ids 4, 7 and 9 empties the list.
	/// </summary>
	private void AddCharSetToUserList(int cSetId) {
		if (!usedRandomCharSets[gender].Contains(cSetId)) {
			usedRandomCharSets[gender].Add(cSetId);
		}
		
		if (usedRandomCharSets[gender].Count >= cSetCountDict[gender]) {
			usedRandomCharSets[gender].Clear();
		}
	}
	
	private void Awake() {
		isFirstScene = GameManager.IsActiveScene("StyleShop_FirstTime");
	}

	private void RandomizeCharacter()
	{
		if (!ManagerBase<CharacterManager>.Instance.charConfigController.IsReady())
		{
			return;
		}
		
		// Only the previous result for the same gender is recorded, so after a gender switch the
		// other gender's id is not added to this list.
		if (lastCustomEvlevoId > 0 && lastCustomEvlevoGender == gender) {
			AddCharSetToUserList(lastCustomEvlevoId);
		}

		cameraController.CategoryChanged("Random");

		// The callback only stores the chosen id. That id joins the used list when the next
		// randomize call begins.
		StartCoroutine(
			ManagerBase<CharacterManager>.Instance.charConfigController.RandomizeCharacter(
				true,
				usedRandomCharSets[gender],
				delegate(int cId) 
				{ 
					lastCustomEvlevoId = cId; 
					lastCustomEvlevoGender = gender;
				},
				gender
			)
		);

		SingletonComponent<LogManager>.Instance.logAction(2212000);
	}

	private void ResizeCameraToFitBackground()
	{
		SpriteRenderer _spr = GetComponent<SpriteRenderer>();
		if (_spr == null)
			return;
		
		Camera _c = GetComponentInParent<Camera>();
		if (_c == null || !_c.orthographic)
			return;
		
		// Takes the smaller of two half-heights: the one that fits the sprite's width at the
		// screen aspect, and the sprite's own half-height. This way the view never extends past
		// the sprite on either axis.
		GetComponentInParent<Camera>().orthographicSize = Mathf.Min(_spr.bounds.extents.x * 2.0f * Screen.height / Screen.width * 0.5f, _spr.bounds.extents.y);
	}

	private IEnumerator Start()
	{
		StartCoroutine(ManagerBase<CharacterManager>.Instance.AddCharacterToScene());
		ManagerBase<TouchManager>.Instance.EnableTouch(false);
		if (cameraController == null)
		{
			cameraController = FindObjectOfType(typeof(DressUpCameraController)) as DressUpCameraController;
		}
		DynamicAnimationController dyAnimController = ManagerBase<CharacterManager>.Instance.character.GetComponent<DynamicAnimationController>();
		if (dyAnimController != null)
		{
			dyAnimController.PlayAnimation("idle_default");
		}

		if (isFirstScene)
		{
			// First time screen
			cSetCountDict.Add(GenderType.Male, ManagerBase<CustomEvlevoManager>.Instance.customEvlevoCollection.CustomEvlevoList.FindAll((CustomEvlevo c) => c.Gender == GenderType.Male).Count);
			cSetCountDict.Add(GenderType.Female, ManagerBase<CustomEvlevoManager>.Instance.customEvlevoCollection.CustomEvlevoList.FindAll((CustomEvlevo c) => c.Gender == GenderType.Female).Count);

			List<CustomizableItem> defaultItemList = new List<CustomizableItem>();
			foreach (string itemName in DressUpConstants.defaultItems.Values.ToList())
			{
				CustomizableItem cItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(itemName);
				if (cItem != null)
				{
					defaultItemList.Add(cItem);
				}
			}
		}
		
		platform = ManagerBase<CharacterManager>.Instance.character.GetComponentInParent<DressUpPlatform>();
		
		gameObject.AddMissingComponent<SceneLoadingObserver>().SetObjectsToLoad(objectsToLoad: 0);
		
		SingletonComponent<LogManager>.Instance.logAction((!isFirstScene) ? 2201000 : 3100000);

		if (isFirstScene)
		{
			foreach (CustomEvlevo cEvlevo in ManagerBase<CustomEvlevoManager>.Instance.customEvlevoCollection.CustomEvlevoList)
			{
				foreach (CustomizableItem cItem in cEvlevo.ActiveCustomizableItems)
				{
					if (cItem == null || cItem.IsTypeOf(CustomizableItemType.CustomizableItemSet))
					{
						continue;
					}
					// Each material and model fetch is awaited in turn, with frame yields between
					// them, so the preloading is spread over many frames. Sets and null entries
					// are skipped.
					yield return CharacterPartStorage.GetCharacterMaterial(cItem.ItemInfo.ModelInfo.GetMaterialInfo(0).AssetName, null);
					yield return CharacterPartStorage.GetCharacterModel(cItem.ItemInfo.ModelInfo.MeshName, null);
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForEndOfFrame();
			}
		}
	}

	private void TurnAroundEffect()
	{
		// UIButton.current is the button whose click is being handled, so the effect plays on the
		// particle system under that button.
		ParticleSystem pSystem2 = UIButton.current.GetComponentInChildren<ParticleSystem>();
		if (pSystem2 != null)
		{
			pSystem2.Play();
		}

		if (platform != null)
		{
			platform.ResetSpeedList();
			platform.TweenToDefaultState();
		}
	}
}
