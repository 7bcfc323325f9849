/*
 * Base for grid sorting driven by toggles. Subclasses fill sortMethods in Init, keyed by the
 * instance ID of each sort toggle. SortTypeChanged, run from a toggle's callback, applies the
 * matching comparison and repositions the grid.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class GridSortControllerBase : MonoBehaviour
{
	public UIGrid grid;

	protected Dictionary<int, System.Comparison<Transform>> sortMethods = new Dictionary<int, System.Comparison<Transform>>();

	protected abstract void Init();

	public virtual void SortTypeChanged()
	{
    System.Comparison<Transform> value;
    // A toggle with no registered comparison leaves the current order unchanged.
    if (this.sortMethods.TryGetValue(UIToggle.current.gameObject.GetInstanceID(), out value))
		{
			grid.onCustomSort = value;
			grid.Reposition();
		}
	}

	private System.Collections.IEnumerator Start()
	{
		Init();
		if (grid == null || sortMethods.Count == 0)
		{
			Debug.LogError("Insufficient parameter");
		}
		yield return new WaitForFixedUpdate();
		grid.sorting = UIGrid.Sorting.Custom;
	}
}
