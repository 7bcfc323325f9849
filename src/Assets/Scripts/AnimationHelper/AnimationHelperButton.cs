/*
 * Builds a searchable cheat menu of animation buttons and a walk speed panel, kept only while
 * cheats are active. Start instantiates the list prefab and caches its grid, input, label and
 * scroll view. It fills the grid with an "All" entry plus one AnimationButton per animation, and
 * creates the walk speed panel hidden at the left anchor. Clicking this button toggles both
 * panels. Typing or submitting in the search input hides every entry whose name does not contain
 * the text.
 */
#region

using System;
using UnityEngine;

#endregion

public class AnimationHelperButton : BaseUI
{
	private GameObject buttonPrefab;
	private GameObject list;
	private UIGrid listGrid;
	private GameObject walkSpeedPanel;
	private UIInput animSearch;
	private UILabel searchText;
	private UIScrollView scrollView;

	/// <summary>
	/// Each panel flips on its own, so they stay in step only because Start hides both.
	/// </summary>
	public void ToggleAnimationMenu()
	{
		list.SetActive(!list.activeSelf);
		walkSpeedPanel.SetActive(!walkSpeedPanel.activeSelf);
	}

	#region Static Methods

	private static DynamicAnimationController GetAnimController()
	{
		DynamicAnimationController animController = null;
		var character = CharacterManager.Instance.character;
		if (character != null)
		{
			animController = character.GetComponent<DynamicAnimationController>();
		}
		return animController;
	}

	#endregion

	#region Methods

	private void CreateAnimationButton(string animName)
	{
		if (buttonPrefab == null)
		{
			// The prefab is loaded on first use and reused for every later button.
			buttonPrefab = Resources.Load<GameObject>("Prefabs/Menu/AnimationHelper/AnimationButton");
		}
		var animButton = NGUITools.AddChild(listGrid.gameObject, buttonPrefab);
		animButton.GetComponent<AnimationButton>().animName = animName;
		// RefreshList matches search text against this GameObject name.
		animButton.name = animName;
	}

	private void LoadAnimationList()
	{
		// No buttons are made when there is no character or it has no DynamicAnimationController.
		var charController = GetAnimController();
		if (charController != null)
		{
			CreateAnimationButton("All");
			foreach (var animationInfo in CharacterManager.Instance.animInfoCollection.AnimationList)
			{
				CreateAnimationButton(animationInfo.Name);
			}
		}
	}

	private void RefreshList(string searchParamter = null)
	{
		if (searchParamter != null)
		{
			foreach (Transform child in listGrid.transform)
			{
				// This is a case-insensitive substring match: searching "walk" keeps "Walk_Fast"
				// and hides "Idle". An empty string matches every name.
				if (child.gameObject.name.IndexOf(searchParamter, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					child.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			foreach (var item in listGrid.GetChildList())
			{
				item.gameObject.SetActive(true);
			}
		}
		// Grid positions are recomputed after visibility changes, and the scroll view is returned
		// to its start.
		listGrid.Reposition();
		scrollView.ResetPosition();
	}

	#endregion

	#region Messages

	private void Awake()
	{
		// Deactivating here keeps Start from running while cheats are off, so no menu is built.
		gameObject.SetActive(GameManager.Instance.IsCheatActive);
	}

	private void Start()
	{
		GameObject listPrefab = Resources.Load<GameObject>("Prefabs/Menu/AnimationHelper/AnimationList");
		// Without the list prefab nothing else is set up, including the click handler.
		if (listPrefab == null)
			return;
		list = NGUITools.AddChild(gameObject, listPrefab);
		listGrid = list.GetComponentInChildren<UIGrid>();
		listGrid.sorting = UIGrid.Sorting.Alphabetic;
		animSearch = list.GetComponentInChildren<UIInput>();
		searchText = list.GetComponentInChildren<UILabel>();
		scrollView = list.GetComponentInChildren<UIScrollView>();
		EventDelegate.Add(animSearch.onChange, Search);
		EventDelegate.Add(animSearch.onSubmit, Search);
		list.SetActive(false);
		LoadAnimationList();

		walkSpeedPanel = NGUITools.AddChild(Util.FindAnchor(UIAnchor.Side.Left).gameObject,
			Resources.Load<GameObject>("Prefabs/Menu/AnimationHelper/WalkSpeedPanel"));
		walkSpeedPanel.SetActive(false);

		EventDelegate.Add(gameObject.GetComponent<UIButton>().onClick, ToggleAnimationMenu);
		RefreshList();
	}

	// For UI EventDelegate
	public void Search()
	{
		// Filters on searchText, the first UILabel found under the list, rather than on
		// animSearch's value.
		RefreshList(searchText.text);
	}

	#endregion
}
