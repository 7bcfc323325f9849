#region

using FluxCore;
using UnityEngine;

#endregion

/// <summary>
///   This class helps us displaying informations on the screen.
/// </summary>
public class OneLineInfoBubble : MonoBehaviour
{
	/// <summary>
	/// Only one bubble is tracked at a time. A new bubble's Start retires the previous one.
	/// </summary>
	public static OneLineInfoBubble activeOneLineBubble;

	public UISprite arrow;
	public UISprite background;
	public LocalizedLabelUI information;

	public bool isBeingDestroyed;

	/// <summary>
	/// The lifetime is 3.5 seconds unless SetDuration changes it. It counts down in Update.
	/// </summary>
	private float durationLeft = 3.5f;

	#region Methods

	/// <summary>
	///   Where should we point?
	/// </summary>
	/// <param name="localFocusPosition"></param>
	/// <param name="direction"></param>
	public OneLineInfoBubble PointTo(Vector3 localFocusPosition, InfoBubbleDirection direction = InfoBubbleDirection.Down)
	{
		LocalFocusPosition = localFocusPosition;
		Direction = direction;
		Refresh();
		return this;
	}

	/// <summary>
	///   Set the duration of showing this.
	/// </summary>
	/// <param name="duration">Duration to hold</param>
	/// <returns>Returns this instance</returns>
	public OneLineInfoBubble SetDuration(float duration)
	{
		// This replaces the remaining time rather than adding to it. A value of 0 or less closes
		// the bubble on the next Update.
		durationLeft = duration;
		return this;
	}

	/// <summary>
	///   Set the text label text for us.
	/// </summary>
	/// <param name="text">Localization key of the text</param>
	/// <returns>Returns this instance</returns>
	public OneLineInfoBubble SetTextTo(string text)
	{
		information.SetLocalizationTextKey(text);
		background.ResetAndUpdateAnchors();
		Refresh();
		return this;
	}

	/// <summary>
	///   Set the text label text for us with replacement values
	/// </summary>
	/// <param name="text">Localization key of the text</param>
	/// <param name="replacementList">Replacement list of text {0}, {1}, {2}, etc.</param>
	/// <returns>Returns this instance</returns>
	public OneLineInfoBubble SetTextTo(string text, params string[] replacementList)
	{
		information.SetLocalizationTextKey(text, replacementList);
		background.ResetAndUpdateAnchors();
		Refresh();
		return this;
	}

	/// <summary>
	///   Shifts the text's local position. (This is supposed to be used as advanced).
	/// </summary>
	/// <param name="amount">Amount to be shifted (Position will be calculated by sprite's width)</param>
	/// <returns></returns>
	public OneLineInfoBubble ShiftBodyBy(float amount)
	{
		// This sets the position rather than adding to it. The amount is a fraction of the
		// background width, e.g. 0.5 with width 200 gives 100 units to the right.
		information.transform.localPosition = Vector3.right*(amount*background.width);
		return this;
	}

	private void DestroySelf()
	{
		if (isBeingDestroyed)
		{
			Debug.LogError("The object is already being destroyed. Can't destroy it again.");
			return;
		}
		// The reverse tween plays first, and destruction waits for its duration so the closing
		// animation finishes.
		GetComponent<TweenRotation>().PlayReverse();
		Destroy(gameObject, GetComponent<TweenRotation>().duration);
		isBeingDestroyed = true;
		// The static reference is cleared only if it still points here. After a newer bubble
		// replaces this one, it points to the newer bubble.
		if (activeOneLineBubble == this)
		{
			activeOneLineBubble = null;
		}
		else
		{
			Debug.LogWarning("Something is wrong with information bubble system");
		}
	}

	private void Refresh()
	{
		if (Direction == InfoBubbleDirection.Down)
		{
			// The bubble sits below the focus by half the background height plus the arrow height.
			// The arrow goes 10 units past the top edge.
			var localYOffset = Vector3.down*(background.height/2) + Vector3.down*arrow.height;
			transform.localPosition = LocalFocusPosition + localYOffset;
			arrow.transform.localPosition = Vector3.up*(background.height/2) + Vector3.up*10;
		}
		else if (Direction == InfoBubbleDirection.Up)
		{
			var localYOffset = Vector3.up*(background.height/2) + Vector3.up*arrow.height;
			transform.localPosition = LocalFocusPosition + localYOffset;
			background.flip = UIBasicSprite.Flip.Vertically;
			arrow.transform.localPosition = Vector3.down*(background.height/2) + Vector3.down*10;
			arrow.transform.localEulerAngles = new Vector3(0, 0, 180);
		}
		else
		{
			SingletonComponent<LogManager>.Instance.logError(
				FluxUtils.stringArrayToString("Uknown direction: ", Direction.ToString()));
		}
	}

	#endregion

	#region Properties

	/// <summary>
	/// This is Down, the first enum member, until PointTo sets it.
	/// </summary>
	private InfoBubbleDirection Direction { get; set; }

	private Vector3 LocalFocusPosition { get; set; }

	#endregion

	#region Nested type: InfoBubbleDirection

	public enum InfoBubbleDirection
	{
		Down,
		Up
	}

	#endregion

	#region Messages

	private void Start()
	{
		// There might be old bubble(s), clean it.
		if (activeOneLineBubble != null)
		{
			activeOneLineBubble.GetComponent<TweenRotation>().PlayReverse();
			// The old bubble is flagged so its own Update never schedules a second destroy.
			Destroy(activeOneLineBubble.gameObject, activeOneLineBubble.GetComponent<TweenRotation>().duration);
			activeOneLineBubble.isBeingDestroyed = true;
		}
		activeOneLineBubble = this;
		gameObject.GetComponent<TweenRotation>().PlayForward();
	}

	private void Update()
	{
		durationLeft -= Time.deltaTime;
		// The flag makes DestroySelf run at most once per bubble.
		if (durationLeft <= 0 && !isBeingDestroyed)
		{
			DestroySelf();
		}
	}

	#endregion
}
