/*
 * Shows the quest helper arrow once. Starting the arrow sets a player preference, and the first
 * click or touch plays a tween that destroys the arrow when it finishes.
 */
using UnityEngine;

/// <summary>
/// Class to destroy quest helper arrow if player interrupts.
/// </summary>
public class QuestButtonHelperArrow : MonoBehaviour
{
	[SerializeField]
	private UITweener _destroyAnim;

	private bool _isDestroying;

	/// <summary>
	/// Returns true while the preference is still 0 or missing, that is, before any arrow has run
	/// Start; QuestButtonUI uses it to decide whether to add an arrow.
	/// </summary>
	public static bool IsArrowShown()
	{
	    return PlayerPrefs.GetInt("QuestArrowShown", 0) == 0;
	}

	private void Start()
	{
	    // Marks the arrow as shown at once, so later calls to IsArrowShown return false.
	    PlayerPrefs.SetInt("QuestArrowShown", 1);
	}

	private void Update()
	{
		// Set after the first press, so the finish callback is added and the tween started only
		// once.
		if (_isDestroying)
			return;

		if (Input.GetMouseButton(0) || Input.touchCount > 0)
		{
		    EventDelegate.Add(_destroyAnim.onFinished, () => {
				Destroy(gameObject);
		    });
			_destroyAnim.PlayForward();
			_isDestroying = true;
		}
	}
}
