/*
 * Scrolls a long NGUI list while keeping only a window of items under the grid; the rest stay in
 * the pooled storage. Initialize captures the scroll view's start position and movement axis, then
 * rebuilds. RebuildDisplayList returns every active item to the pool, resets the scroll position,
 * optionally sorts the pool, takes items from the leftmost index on, and one frame later turns on
 * per-frame checking. From then on, Update calls SliderMoved, which compares the leftmost index
 * derived from the scroll position with the last one. It appends items on one end and returns
 * items from the other, so the window follows the view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FluxCore;

[RequireComponent(typeof(UIScrollView))]
[RequireComponent(typeof(UIPanel))]
public class ScrollViewDynamicDisplayer : MonoBehaviour
{
	/// <summary>
	/// Pool that owns every list item; active items are borrowed from it by index and given back
	/// when they leave the window.
	/// </summary>
	public InactiveGameObjectStorage inactiveGameObjectStorage;
	/// <summary>
	/// Parent of the displayed items; if left unset, Initialize uses the child UIGrid's transform.
	/// </summary>
	public Transform elementRoot;
	public bool IsInitialized{ get; private set; }

	/// <summary>
	/// Target size of the active window. Lists with at most this many registered items are shown
	/// whole and never slide.
	/// </summary>
	public int displayItemQuantity = 8;
	/// <summary>
	/// How many item slots the window starts before the first visible slot; it is subtracted in
	/// GetLeftmostIndex.
	/// </summary>
	public int offset = 3;
	private List<GameObject> activeObjects = new List<GameObject>();

	private UIScrollView selfScrollView;
	private UIScrollView.Movement scrollMovement;

	private Vector3 initialScrollViewLocalPosition;

	/// <summary>
	/// Leftmost index at the last rebuild or slide; each frame's index is compared with it to find
	/// how far the view moved.
	/// </summary>
	private int lastLeftmostIndex;

	/// <summary>
	/// -1 means "not yet read"; the grid cell size is cached on first use after the movement axis
	/// is known.
	/// </summary>
	private float _spacing = -1;
	private float spacing
	{
		get
		{
			// If the movement is neither horizontal nor vertical, the value stays -1 and is looked
			// up again on every access.
			if (_spacing == -1)
			{
				if ( scrollMovement == UIScrollView.Movement.Horizontal)
				{
					_spacing = GetComponentInChildren<UIGrid>().cellWidth;
				}
				else if ( scrollMovement == UIScrollView.Movement.Vertical)
				{
					_spacing = GetComponentInChildren<UIGrid>().cellHeight;
				}
				else
				{
					Debug.LogError("Unsupported movement");
				}
			}
			return _spacing;
		}
	}
	void Awake()
	{
		IsInitialized = false;
	}

	public void Initialize()
	{
		selfScrollView = GetComponent<UIScrollView>();
		initialScrollViewLocalPosition = selfScrollView.transform.localPosition;
		scrollMovement = selfScrollView.movement;

		// The child UIGrid is used both as the default parent and, through spacing, as the source
		// of the cell size.
		if (elementRoot == null && GetComponentInChildren<UIGrid>() != null)
		{
			elementRoot = GetComponentInChildren<UIGrid>().transform;
		}
		if (elementRoot == null)
		{
			Debug.LogError("Couldn't find element root");
		}
		lastLeftmostIndex = GetLeftmostIndex();

		RebuildDisplayList();
		IsInitialized = true;
	}

	/// <summary>
	/// Comparison set by SortChanged and applied to the pool on every rebuild.
	/// </summary>
	private System.Comparison<GameObject> _onCompare;

	public GameObject FocusOnItem(GameObject listItem)
	{
		if (listItem == null)
		{
			LogManager.Instance.logError("Given item is null");
			return null;
		}
		// An index of -1 means the item is not registered in the pool; it is still returned, with
		// only an error logged.
		int itemIndex = inactiveGameObjectStorage.IndexOfRegisteredObject(listItem);
		if (itemIndex != -1)
		{
			PositionSelfAtItem(itemIndex);
		}
		else
		{
			LogManager.Instance.logError(FluxUtils.stringArrayToString("Given item ", listItem.name, " doesn't exists in list"));
		}

		return listItem;
	}

	public GameObject FocusOnItem(System.Func<GameObject,bool> predicate)
	{
		// Returns null without logging when no registered item matches the predicate.
		GameObject item = inactiveGameObjectStorage.GetRegisteredGameObject(predicate);
		if (item == null)
		{
			return null;
		}

		return FocusOnItem(item);
	}
	
	void OnDisable()
	{
		// Stops a pending ActivateDisplayList; OnEnable rebuilds, which starts it again.
		StopAllCoroutines();
	}

	void OnEnable()
	{
		RebuildDisplayList();
	}

	public void SortChanged(System.Comparison<GameObject> comparison)
	{
		_onCompare = comparison;
		if (activeObjects != null)
		{
			RebuildDisplayList();
		}
	}

	public void RebuildDisplayList()
	{
		// selfScrollView is set only by Initialize, so enable or sort calls before initialization
		// do nothing.
		if (selfScrollView == null)
		{
			return;
		}
		selfScrollView.DisableSpring();
		StopAllCoroutines();

		foreach (GameObject item in activeObjects)
		{
			if (item != null)
			{
				inactiveGameObjectStorage.giveGameObjectBack(item, true);
			}
		}
		activeObjects.Clear();

		// Resetting the position makes GetLeftmostIndex return -offset below, so items are fetched
		// from index -offset onward. Indices with no item come back null and are skipped.
		selfScrollView.transform.localPosition = initialScrollViewLocalPosition;
		selfScrollView.GetComponent<UIPanel>().clipOffset = Vector2.zero;

		if (_onCompare != null)
		{
			inactiveGameObjectStorage.SortObjects(_onCompare);
		}
		if (inactiveGameObjectStorage.getRegisteredObjectCount() <= displayItemQuantity)
		{
			//display all
			int index = GetLeftmostIndex();
			int currentIndex = index;
			// Runs displayItemQuantity + offset times so that, starting at -offset, indices up to
			// displayItemQuantity - 1 are reached. For example, with 8 and 3 it covers -3 through
			// 7.
			for (int i = displayItemQuantity + offset; i > 0; i--, currentIndex++)
			{
				GameObject item = inactiveGameObjectStorage.initialGetGameObject(currentIndex);
				if (item == null)
				{
					continue;
				}
				activeObjects.Add(item);
				item.transform.parent = elementRoot;
				item.SetActive(true);
			}
		}
		else
		{
			int index = GetLeftmostIndex();
			int currentIndex = index;
			// Only displayItemQuantity slots are fetched here. With 8 and 3 that is indices -3
			// through 4, and nulls are skipped.
			for (int i = displayItemQuantity; i > 0; i--, currentIndex++)
			{
				GameObject item = inactiveGameObjectStorage.initialGetGameObject(currentIndex);
				if (item == null)
				{
					continue;
				}
				activeObjects.Add(item);
				item.transform.parent = elementRoot;
				item.SetActive(true);
			}
		}

		// The grid lays out the new children; later sliding places items by hand relative to the
		// first or last active item.
		elementRoot.gameObject.GetComponent<UIGrid>().Reposition();
		lastLeftmostIndex = GetLeftmostIndex();
		StartCoroutine(ActivateDisplayList(1));
	}

	private IEnumerator ActivateDisplayList(int framesLater)
	{
		yield return new WaitForFrame(framesLater);
		foreach (GameObject obj in activeObjects)
		{
			obj.SetActive(true);
		}
		// Slide checking starts only after the items are activated one frame later.
		shouldCheckSlideMovement = true;
	}
	
	private bool shouldCheckSlideMovement = false;
	void Update ()
	{
		// SliderMoved returns true whenever its guards pass, even if the index did not change, so
		// bounds are recalculated every frame for lists larger than the window.
		if (shouldCheckSlideMovement && SliderMoved())
		{
			selfScrollView.InvalidateBounds();
		}
	}
	
	private bool SliderMoved()
	{
		if (inactiveGameObjectStorage == null)
		{
			return false;
		}
		// Lists that fit in the window were fully displayed at rebuild, so they need no sliding.
		if (inactiveGameObjectStorage.getRegisteredObjectCount() <= displayItemQuantity)
		{
			return false;
		}

		if (activeObjects == null)
		{
			return false;
		}
		if (activeObjects.Count == 0)
		{
			return false;
		}

		int currentLeftIndex = GetLeftmostIndex();
		if (currentLeftIndex != lastLeftmostIndex)
		{
			if (currentLeftIndex > lastLeftmostIndex)
			{
				//add to last
				int addOnCount = currentLeftIndex - lastLeftmostIndex;
				// When fewer than displayItemQuantity items are active, that many fewer are
				// removed, so the window can grow back to full size.
				int missingCount = displayItemQuantity - activeObjects.Count;
				int addedItems = 0;
				for (int i = lastLeftmostIndex + displayItemQuantity; i < lastLeftmostIndex + displayItemQuantity + addOnCount; i++)
				{
					GameObject item = inactiveGameObjectStorage.getGameObject(i);
					if (item != null)
					{
						item.transform.parent = elementRoot;
						// Each new item is placed one cell past the current last item: +x for
						// horizontal, -y for vertical.
						Vector3 position = activeObjects[activeObjects.Count-1].transform.localPosition;
						if (scrollMovement == UIScrollView.Movement.Horizontal)
						{
							position.x += spacing;
						}
						else
						{
							position.y -= spacing;
						}
						item.transform.localPosition = position;
						activeObjects.Add(item);
						item.SetActive(true);
						addedItems++;
					}
				}
				if (addedItems != 0)
				{
					//only delete list when objects were added
					for (int i = addOnCount - missingCount; i > 0; i--)
					{
						// At least one item is always kept, because new positions are taken from
						// the first or last active item.
						if (activeObjects.Count > 1)
						{
							inactiveGameObjectStorage.giveGameObjectBack(activeObjects[0], true);
							activeObjects.RemoveAt(0);
						}
						else
						{
							break;
						}
					}
				}
				else
				{
					//delete anyway
					for (int i = addOnCount; i > 0; i--)
					{
						if (activeObjects.Count > 1)
						{
							inactiveGameObjectStorage.giveGameObjectBack(activeObjects[0], true);
							activeObjects.RemoveAt(0);
						}
						else
						{
							break;
						}
					}
				}
			}
			else if (currentLeftIndex < lastLeftmostIndex)
			{
				int deletionCount = lastLeftmostIndex - currentLeftIndex;
				int missingCount = displayItemQuantity - activeObjects.Count;
				int addedObjectCount = 0;
				// Walks backwards from the old leftmost index and inserts each item at the front,
				// one cell before the current first item.
				for (int i = lastLeftmostIndex - 1; i >= currentLeftIndex; i--)
				{
					GameObject item = inactiveGameObjectStorage.getGameObject(i);
					if (item != null)
					{
						item.transform.parent = elementRoot;
						Vector3 position = activeObjects[0].transform.localPosition;
						if (scrollMovement == UIScrollView.Movement.Horizontal)
						{
							position.x -= spacing;
						}
						else
						{
							position.y += spacing;
						}
						item.transform.localPosition = position;
						activeObjects.Insert(0, item);
						item.SetActive(true);

						addedObjectCount++;
					}
				}
				if (addedObjectCount != 0)
				{
					// Mirrors the forward case: the removal count is reduced by the shortfall
					// before items are returned from the end.
					deletionCount -= missingCount;
					for (int i = deletionCount; i > 0; i--)
					{
						if (activeObjects.Count > 1)
						{
							inactiveGameObjectStorage.giveGameObjectBack(activeObjects[activeObjects.Count - 1], true);
							activeObjects.RemoveAt(activeObjects.Count - 1);
						}
						else
						{
							break;
						}
					}
				}
				else
				{
					for (int i = deletionCount; i > 0; i--)
					{
						if (activeObjects.Count > 1)
						{
							inactiveGameObjectStorage.giveGameObjectBack(activeObjects[activeObjects.Count - 1], true);
							activeObjects.RemoveAt(activeObjects.Count - 1);
						}
						else
						{
							break;
						}
					}
				}
			}
			// Records the new index only when it changed, so the next frame measures movement from
			// here.
			lastLeftmostIndex = currentLeftIndex;
		}
		return true;
	}
	
	private int GetLeftmostIndex()
	{
		if (scrollMovement == UIScrollView.Movement.Horizontal)
		{
			// Example: start x 0, current x -250, spacing 100 gives floor(2.5) = 2, minus an
			// offset of 3, so -1.
			return Mathf.FloorToInt((initialScrollViewLocalPosition.x - transform.localPosition.x) / spacing) - offset;
		}
		else if (scrollMovement == UIScrollView.Movement.Vertical)
		{
			// For vertical lists, scrolling raises y, so the sign is reversed compared with the
			// horizontal case.
			return Mathf.FloorToInt((-initialScrollViewLocalPosition.y + transform.localPosition.y) / spacing) - offset;
		}
		else
		{
			LogManager.Instance.logError(FluxUtils.stringArrayToString("Unsupported Movement Type: ", scrollMovement.ToString()));
			return -1;
		}
	}
	
	private void PositionSelfAtItem(int itemIndex)
	{
		if (scrollMovement == UIScrollView.Movement.Horizontal)
		{
			// Clamps the target so the final page stays full. For example, with 20 items and 5
			// that fit, index 18 becomes 15; the result is never below 0.
			if (itemIndex > inactiveGameObjectStorage.getRegisteredObjectCount() - HowManyItemsFitInView())
			{
				itemIndex = inactiveGameObjectStorage.getRegisteredObjectCount() - HowManyItemsFitInView();
				itemIndex = itemIndex < 0 ? 0 : itemIndex;
			}

			// Keeps any existing difference between the clip offset's size and the panel position,
			// so moving by itemIndex * spacing keeps the two in the same relation.
			float distance = Mathf.Abs(GetComponent<UIPanel>().clipOffset.x) - transform.localPosition.x;
			transform.localPosition = new Vector3(itemIndex * spacing * -1 - distance, 0, 0);
			// The clip offset moves opposite to the position so the clipped area follows the
			// content.
			GetComponent<UIPanel>().clipOffset = new Vector2(itemIndex * spacing, 0);
		}
		else if (scrollMovement == UIScrollView.Movement.Vertical)
		{
			if (itemIndex > inactiveGameObjectStorage.getRegisteredObjectCount() - HowManyItemsFitInView())
			{
				itemIndex = inactiveGameObjectStorage.getRegisteredObjectCount() - HowManyItemsFitInView();
				itemIndex = itemIndex < 0 ? 0 : itemIndex;
			}

			float distance = Mathf.Abs(GetComponent<UIPanel>().clipOffset.y) - transform.localPosition.y;
			transform.localPosition = new Vector3(0, itemIndex * spacing - distance, 0);
			GetComponent<UIPanel>().clipOffset = new Vector2(0, itemIndex * spacing * -1);
		}
		else
		{
			LogManager.Instance.logError(FluxUtils.stringArrayToString("Unsupported Movement Type: ", scrollMovement.ToString()));
		}
	}

	public int HowManyItemsFitInView()
	{
		if (scrollMovement == UIScrollView.Movement.Vertical)
		{
			// Rounds up, so a partly visible cell counts. For example, a view of 450 with spacing
			// 100 gives 5.
			return Mathf.CeilToInt(GetComponent<UIPanel>().GetViewSize().y / spacing);
		}
		else if ( scrollMovement == UIScrollView.Movement.Horizontal)
		{
			return Mathf.CeilToInt(GetComponent<UIPanel>().GetViewSize().x / spacing);
		}
		else
		{
			LogManager.Instance.logError(FluxUtils.stringArrayToString("Unsupported Movement Type: ", scrollMovement.ToString()));
			return 0;
		}
	}
}
