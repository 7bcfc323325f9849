/*
 * Implements an NGUI drop-down. Assigning Items rebuilds one button per string under placeToAdd;
 * clicking a button selects that index, updates valueLabel, fires OnChange and closes the panel. A
 * static reference keeps at most one combo box's panel open at a time.
 */
using System;
using System.Collections.Generic;
using SyviTec;
using UnityEngine;
using FluxCore;

public class DragableComboBox : MonoBehaviour {

	public int itemIndex;

	public GameObject itemPrefab;
	public GameObject panelRoot;
	public GameObject placeToAdd;

	public UIScrollView scrollView;
	public UILabel valueLabel;

	public static DragableComboBox activeComboBox;

	private List<string> items;
	public List<string> Items
	{
		get
		{
			return items;
		}
		set
		{
			items = value;
			buildItems();
		}
	}

	public string Value
	{
		get
		{
			return items[itemIndex];
		}
	}
	public List<EventDelegate> OnChange = new List<EventDelegate>();

	public void buildItems()
	{
		// Old buttons are removed first, so a rebuild replaces the list rather than appending to
		// it.
		placeToAdd.transform.DestroyAllChildren(false);

		foreach (string item in Items)
		{
			GameObject visual = NGUITools.AddChild(placeToAdd, itemPrefab);

			visual.GetComponent<UIDragScrollView>().scrollView = scrollView;
			visual.transform.GetChild(0).gameObject.GetComponent<UILabel>().text = item;

			string itemKey = item;
			visual.GetComponent<UIButton>().onClick.Add(new EventDelegate(delegate
			{
				// The index is looked up by text at click time, so with duplicate strings every
				// such button selects the first match.
				SetIndexTo(Items.FindIndex(x => x == itemKey));
				closePanel();
			}));
		}

		placeToAdd.GetComponent<UIGrid>().repositionNow = true;

		// Every rebuild selects the first item and fires OnChange; an empty list logs an error and
		// keeps the previous index.
		SetIndexTo(0);
		closePanel();
	}

	// Use this for initialization
	void Start()
	{
		closePanel();
	}

	public void buttonClicked()
	{
		if (panelRoot.activeSelf)
		{
			closePanel();
		}
		else
		{
			openPanel();
		}
	}

	public void closePanel()
	{
		if (activeComboBox == this)
		{
			activeComboBox = null;
		}

		panelRoot.SetActive(false);
	}

	public void openPanel()
	{
		// Closes whichever other combo box is open before this one takes over.
		if (activeComboBox != this && activeComboBox != null)
		{
			activeComboBox.closePanel();
		}

		activeComboBox = this;
		panelRoot.SetActive(true);
	}

	public void SetIndexTo(int newIndex)
	{
		if (newIndex < 0 || newIndex >= Items.Count)
		{
			SingletonComponent<LogManager>.Instance.logError("No item to show at index: " + newIndex);
			return;
		}

		itemIndex = newIndex;
		valueLabel.text = Items[itemIndex];

		// Handlers run on each valid call, even when the index hasn't changed.
		foreach (EventDelegate e in OnChange)
		{
			e.Execute();
		}
	}
}
