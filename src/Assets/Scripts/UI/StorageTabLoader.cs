/*
 * Builds the storage screen's tabs and panels: one "All" panel, one per decoration category and
 * one per tile category. Each panel gets its own StorageMenuLoader whose categoryTags select what
 * it shows. Categories listed in the restriction table for the active room's type are skipped.
 * Panels and tab buttons share consecutive indices starting at 1, and the index-1 "All" tab is the
 * default. ReloadAll clears both grids and rebuilds them.
 */
using System.Collections.Generic;
using UnityEngine;

public class StorageTabLoader : MonoBehaviour
{
	public GameObject panelsGrid;

	public GameObject tabsGrid;
	
	/// <summary>
	/// Each entry becomes its own panel and is also added to the "All" panel's tags.
	/// </summary>
	private readonly List<string> decorCategories = new List<string>()
	{
		"Living Room",
		"Bedroom",
		"Bathroom",
		"Kitchen", 
		"Garden", 
		"Fun", 
		"Skills", 
		"Wall Decoration", 
		"Floor Decoration"
	};

	/// <summary>
	/// Room types missing from this table hide nothing. For Garden, "Wall Decoration", "Wallpaper"
	/// and "Floor Tile" get no panel.
	/// </summary>
	private readonly Dictionary<RoomType, List<string>>  restrictedCategoriesDict = new Dictionary<RoomType, List<string>>() {				
			{ RoomType.Garden, new List<string>
				{ 
					"Wall Decoration",
					"Wallpaper", 
					"Floor Tile"
				} 
			},
		};

	/// <summary>
	/// These names match the values StorageMenuLoader derives for floor tiles and wallpapers.
	/// </summary>
	private readonly List<string> tileCategories = new List<string>()
	{
		"Floor Tile",
		"Wallpaper"
	};
	
	private void OnEnable()
	{
		StartCoroutine(ResetScrollPosition());
	}

	/// <summary>
	/// The scroll view is reset at once, then the tabs grid is repositioned after a short delay.
	/// </summary>
	private System.Collections.IEnumerator ResetScrollPosition()
	{
		tabsGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		yield return new WaitForSeconds(0.05f);
		this.transform.FindChild("Tabs").GetComponentInChildren<UIGrid>().Reposition();
	}

	private void Start()
	{
		LoadAll();
	}
	
	public void LoadAll()
	{
		List<string> m_restrictedCategories = new List<string>();

		RoomType currentRoomType = HouseManager.Instance.roomInfoCollection.GetRoomType(HouseManager.Instance.ActiveRoomFilename);
		if (restrictedCategoriesDict.ContainsKey(currentRoomType))
		{
			m_restrictedCategories = restrictedCategoriesDict[currentRoomType];
		}

		//All
		int index = 1;
		// Post-increment gives "All" index 1. Outside a Garden, the nine decoration panels take 2
		// to 10 and the tiles take 11 and 12; in a Garden, the eight remaining decoration panels
		// take 2 to 9.
		PrepareAllCategoryPanel(index++);

		//Decorations
		foreach (string category in decorCategories)
		{
			if (m_restrictedCategories.Contains(category) == false)
			{
				PrepareDecorationPanel(category, index);
				index++;
			}
		}

		//Tiles
		foreach (string category in tileCategories)
		{
			if (m_restrictedCategories.Contains(category) == false)
			{
				PrepareTiledItemPanel(category, index);
				index++;
			}
		}
	}

	public void ReloadAll()
	{
		tabsGrid.transform.DestroyAllChildren();
		panelsGrid.transform.DestroyAllChildren();
		LoadAll();
	}

	private GameObject CreateEmptyStoragePanel()
	{
		// The panel carries the UIGrid and InactiveGameObjectStorage that StorageMenuLoader relies
		// on.
		GameObject go = MenuPrefabs.Panel(gameObject, "Prefabs/Menu/Storage/StoragePanel", new[] { typeof(UIGrid), typeof(InactiveGameObjectStorage) });
		go.transform.parent = panelsGrid.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	private void PrepareAllCategoryPanel(int index)
	{
		GameObject go = CreateEmptyStoragePanel();
		go.name = "StoragePanel" + index + "_All";
		// The "All" panel gets every decoration and tile tag, so it shows elements matching any
		// listed category. Restricted categories are not removed from it.
		StorageMenuLoader storageMenuLoader = go.AddComponent<StorageMenuLoader>();

		foreach (string category in decorCategories)
		{
			storageMenuLoader.categoryTags.Add(category);
		}

		foreach (string category in tileCategories)
		{
			storageMenuLoader.categoryTags.Add(category);
		}

		PrepareTabButton(go, "All", index);
	}

	private void PrepareDecorationPanel(string category, int index)
	{
		GameObject go = CreateEmptyStoragePanel();
		go.name = "StoragePanel" + index + "_" + category;

		StorageMenuLoader storageMenuLoader = go.AddComponent<StorageMenuLoader>();
		storageMenuLoader.categoryTags.Add(category);

		PrepareTabButton(go, category, index);
	}

	private void PrepareTabButton(GameObject panel, string category, int index)
	{
		GameObject go = MenuPrefabs.Tab(gameObject, "Prefabs/Menu/Decoration/DecorationShopTab");
		go.transform.parent = tabsGrid.transform;
		go.name = "StorageTab" + index + "_" + category;
		go.transform.localPosition = Vector3.zero;

		// Spaces are stripped for sprite names, so "Wall Decoration" becomes
		// "StorageCategory/StorageCategoryWallDecoration". The "All" check below compares the
		// stripped value.
		category = category.Replace(" ", string.Empty);

		TabButton tabButton = go.GetComponent<TabButton>();
		tabButton.selectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName = "StorageCategory/StorageCategory" + category;
		tabButton.unselectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName = "StorageCategory/StorageCategory" + category;
		tabButton.tabPanel = panel;
		tabButton.tabController = GetComponent<TabController>();

		if (index == 1)
		{
			tabButton.defaultActive = true;
		}

		if (category == "All")
		{
			tabButton.selectedButton.GetComponent<UISprite>().spriteName = "9Slice/tab_selected_special";
			tabButton.selectedButton.transform.FindChild("Foreground").GetComponent<UISprite>().spriteName = "StorageCategory/StorageCategory" + category + "_Selected";
		}

		// Every panel starts inactive, so its StorageMenuLoader's Start does not run until that
		// panel is first shown.
		panel.SetActive(false);
	}

	private void PrepareTiledItemPanel(string category, int index)
	{
		GameObject go = CreateEmptyStoragePanel();
		// Tile panels are named by index only, for example "StorageTilePanel11".
		go.name = "StorageTilePanel" + index;

		StorageMenuLoader storageMenuLoader = go.AddComponent<StorageMenuLoader>();
		storageMenuLoader.categoryTags.Add(category);

		PrepareTabButton(go, category, index);
	}
}
