/*
 * Shows or hides this placeholder's child objects depending on whether a tracked transform has
 * children, and sends its category to the parent shop panel when its shop button is pressed.
 * Setting the tracked transform, and each re-enable, first hides the children and then watches the
 * tracked transform for two frames. The children are shown only if it stays childless.
 */
using UnityEngine;
using System.Collections;
using FluxCore;

public class WardrobeEmptyHandler : MonoBehaviour
{
	private GameObject[] _childrenGameObjects;
	private string category;

	public Transform ToTrackRootTransform { get; private set; }

	/// <summary>
	/// Built on first use from the direct children present at that moment; children added later are
	/// not included.
	/// </summary>
	private GameObject[] ChildrenGameObjects
	{
		get
		{
			if (_childrenGameObjects == null)
			{
				_childrenGameObjects = new GameObject[transform.childCount];
				int i = 0;
				foreach (Transform child in transform)
				{
					_childrenGameObjects [i++] = child.gameObject;
				}
			}

			return _childrenGameObjects;
		}
	}

	public void GoToShopButtonClicked()
	{
		if (category == null)
		{
			LogManager.Instance.logError ("Unassigned category", LogPriority.VeryHigh, "WardrobeEmptyHandler", "GoToShopButtonClicked");
			return;
		}

		GetComponentInParent<StyleShopPanelFocusBase> ().SelectShopSubCategory (category);
	}

	public WardrobeEmptyHandler SetCategory(string categoryName)
	{
		category = categoryName;

		return this;
	}

	public WardrobeEmptyHandler SetToTrackRootTransform(Transform toTrackRootTransform)
	{
		ToTrackRootTransform = toTrackRootTransform;
		DecideSelfState ();

		return this;
	}

	/// <summary>
	/// OnEnable also calls this, because deactivating the object stops its coroutines. With no
	/// tracked transform the placeholder just stays hidden.
	/// </summary>
	private void DecideSelfState()
	{
		if (ToTrackRootTransform == null)
		{
			DisableAllChildren ();
		}
		else
		{
			StopAllCoroutines ();
			StartCoroutine (TrackTransformForFramesToDecideState (2));
		}
	}

	private void DisableAllChildren()
	{
		SetStatusOfAllChildren (false);
	}

	private void EnableAllChildren()
	{
		SetStatusOfAllChildren (true);
	}

	void OnEnable()
	{
		DecideSelfState ();
	}

	private void SetStatusOfAllChildren(bool status)
	{
		foreach (var childGameObject in ChildrenGameObjects)
		{
			childGameObject.SetActive(status);
		}
	}

	private IEnumerator TrackTransformForFramesToDecideState(int frames)
	{
		DisableAllChildren ();

		// With frames = 2 the child count is checked now and again one frame later. Any child ends
		// the routine with the children still hidden; otherwise they are shown on the second
		// frame.
		while (frames-- > 0)
		{
			if (ToTrackRootTransform.childCount > 0)
			{
				yield break;
			}
			yield return true;
		}

		EnableAllChildren ();
	}
}
