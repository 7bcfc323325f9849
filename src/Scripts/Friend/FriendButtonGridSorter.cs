/*
 * Sorts friend buttons in a scroll view by level or home value when the matching toggle is
 * switched on. Start maps each selector's instance id to a comparison, and OnSortChange looks up
 * the toggle that fired and hands its comparison to the scroll displayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendButtonGridSorter : MonoBehaviour
{
	public GameObject byHomeValueSelector;
	public GameObject byLevelSelector;

	public ScrollViewDynamicDisplayer scrollDisplayer;

	private Dictionary<int, Comparison<GameObject>> _sortMethods;

	public static int SortByHomeValue(GameObject a, GameObject b)
	{
		// The label text must parse as an integer, or int.Parse throws.
		var aValue = int.Parse (a.GetComponent<FriendButtonUI> ().homeValueLabel.text);
		var bValue = int.Parse (b.GetComponent<FriendButtonUI> ().homeValueLabel.text);
		// The arguments are swapped, so the order is descending: values 3 and 7 put the 7 button
		// first.
		return bValue.CompareTo (aValue);
	}

	public static int SortByLevel(GameObject a, GameObject b)
	{
		var aLevel = int.Parse (a.GetComponent<FriendButtonUI> ().levelLabel.text);
		var bLevel = int.Parse (b.GetComponent<FriendButtonUI> ().levelLabel.text);
		return bLevel.CompareTo (aLevel);
	}

	public void OnSortChange()
	{
		// A toggle fires when it is switched off as well as on; only the switch-on event re-sorts.
		if (!UIToggle.current.value) {
			return;
		}

		Comparison<GameObject> sortMethod;
		// A toggle that is not one of the two selectors has no entry and changes nothing.
		if (_sortMethods.TryGetValue (UIToggle.current.gameObject.GetInstanceID (), out sortMethod)) {
			scrollDisplayer.SortChanged (sortMethod);
		}
	}

	private void Start()
	{
		_sortMethods = new Dictionary<int, Comparison<GameObject>> ();
		_sortMethods.Add (byLevelSelector.GetInstanceID(), SortByLevel);
		_sortMethods.Add (byHomeValueSelector.GetInstanceID(), SortByHomeValue);
	}
}
