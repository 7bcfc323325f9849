/*
 * On Start, clones rewardTemplate under the child UIGrid once per entry in rewardList, hands each
 * clone its RewardData, then lays out the grid. It then sizes or scrolls the container by the
 * number of entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.rewardManager;

public class ScrollableRewardLoader : BaseUI
{
	public List<RewardData> rewardList;
	public GameObject rewardTemplate;
	public UISprite background;

	#region MonoBehaviour Callbacks
	void Start()
	{
		base.Init();

		if (rewardList != null) {
			var uiGrid = gameObject.GetComponentInChildren<UIGrid>();
			int index = 0;
			foreach (RewardData rewardInfo in rewardList) {
				var rewardObject = Object.Instantiate(rewardTemplate);
				rewardObject.name = "Reward" + rewardInfo.Type;
				rewardObject.GetComponent<RewardUI>().rewardInfo = rewardInfo;
				rewardObject.transform.parent = uiGrid.transform;
				rewardObject.transform.localPosition = Vector3.zero;
				rewardObject.transform.localScale = Vector3.one;

				// The index is incremented before the compare, so it equals Count only on the
				// final entry, which hides its divider.
				if (++index == rewardList.Count)
					rewardObject.GetComponent<RewardUI>().ActivateDivider(false);
			}

			uiGrid.Reposition();

			// An empty list destroys the parent object; more than four entries reset the scroll
			// view; otherwise the background is resized.
			if (rewardList.Count == 0)
				Destroy(transform.parent.gameObject);
			else if (rewardList.Count > 4)
				gameObject.GetComponentInChildren<UIScrollView>().ResetPosition();

			// Resize background for rewards that less then 5
			else if (background != null) {
				// Sets the width to (Count + 1) fifths: 3 rewards at width 500 give 4 * 500 / 5 =
				// 400. Multiplying first avoids truncating early in integer math.
				background.width = (rewardList.Count + 1) * background.width / 5;
			}

			StartCoroutine(UpdateGrid());
		}
	}

	IEnumerator UpdateGrid()
	{
		// After 0.1 seconds, repositions the enclosing grid, but only when it has exactly one
		// child.
		yield return new WaitForSeconds(0.1f);

		UIGrid parentGrid = gameObject.GetComponentInParent<UIGrid>();
		if (parentGrid.GetChildList().Count == 1)
			parentGrid.Reposition();
	}
	#endregion
}
