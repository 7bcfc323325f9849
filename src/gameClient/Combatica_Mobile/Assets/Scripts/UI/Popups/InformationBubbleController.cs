/*
 * A timed information bubble; the static activeBubble tracks at most one at a time. On Start, the
 * bubble closes the previous one with a reversed rotation tween and a delayed destroy, localizes
 * its label, and opens with the tween. Inside a scroll view, it also springs the view so the
 * bubble lies within the clip region. Update closes the bubble on any touch that begins outside
 * relatedBoxCollider, or when durationLeft runs out. Openers reset durationLeft to keep it open.
 * isBeingDestroyed ensures destroySelf acts only once.
 */
using UnityEngine;

public class InformationBubbleController : MonoBehaviour
{
	public UILabel informationLabel;
	public UISprite backgroundSprite;
	public UISprite bubbleArrow;
	public BoxCollider relatedBoxCollider;

	public static InformationBubbleController activeBubble;
	
	/// <summary>
	/// Lifetime in seconds given to a new bubble, and restored when its opener is touched again.
	/// </summary>
	public static float DefaultDurationLeft
	{
		get
		{
			return 2f;
		}
	}
	
	public float durationLeft;
	public bool isBeingDestroyed;
	
	void Start()
	{
		if(activeBubble != null)
		{
			activeBubble.GetComponent<TweenRotation>().PlayReverse();
			// The old bubble is destroyed after its tween duration so its closing animation can
			// play. The flag stops its own Update from trying to close it again.
			Destroy(activeBubble.gameObject,activeBubble.GetComponent<TweenRotation>().duration);
			activeBubble.isBeingDestroyed = true;
		}

		// Start localization automatically
		var ltw = informationLabel.gameObject.AddComponent<LocalizedLabelUI>();
		// The localization component calls SetInformationLabel with refreshed text instead of
		// writing the label itself, so the background resizes and the arrow moves with each text
		// change.
		ltw.disableUpdateUILabel = true;
		ltw.AddOnTextRefreshed(SetInformationLabel);

		activeBubble = this;
		gameObject.GetComponent<TweenRotation>().PlayForward();
		durationLeft = DefaultDurationLeft;

		var aScrollView = gameObject.GetComponentInParent<UIScrollView>();

		if(null != aScrollView)
		{
			// Top and bottom edges of the clip region in world y: the clip center plus the panel's
			// local offset, plus or minus half the clip height, scaled by the view's lossy scale.
			var topBorderPosition = (aScrollView.GetComponent<UIPanel>().finalClipRegion.y + aScrollView.GetComponent<UIPanel>().transform.localPosition.y + aScrollView.GetComponent<UIPanel>().finalClipRegion.w / 2f) * aScrollView.transform.lossyScale.y;
			var lowBorderPosition = (aScrollView.GetComponent<UIPanel>().finalClipRegion.y + aScrollView.GetComponent<UIPanel>().transform.localPosition.y - aScrollView.GetComponent<UIPanel>().finalClipRegion.w / 2f) * aScrollView.transform.lossyScale.y;

			var infSprite = GetComponentInChildren<UISprite>();
			// The bubble sprite's top and bottom edges in world y, for comparison with the clip
			// edges.
			var topOfInfo = infSprite.transform.position.y + infSprite.height / 2 * infSprite.transform.lossyScale.y;
			var lowOfInfo = infSprite.transform.position.y - infSprite.height / 2 * infSprite.transform.lossyScale.y;

			if(lowOfInfo < lowBorderPosition || topOfInfo > topBorderPosition)
			{
				// The overflow is converted back to local units, enlarged by 20%, and the view
				// springs at strength 6. A bottom overflow of 10 world units at scale 1 moves the
				// view up by 12.
				if(lowOfInfo < lowBorderPosition)
					SpringPanel.Begin(aScrollView.gameObject,aScrollView.transform.localPosition + new Vector3(0f,(lowBorderPosition - lowOfInfo) * (1f/transform.lossyScale.y) * 1.2f,0f),6f);
				else
					SpringPanel.Begin(aScrollView.gameObject,aScrollView.transform.localPosition + new Vector3(0f, (topBorderPosition - topOfInfo) * (1f/transform.lossyScale.y) * 1.2f,0f),6f);
			}
		}
	}

	private void destroySelf()
	{
		if(isBeingDestroyed)
		{
			Debug.LogError("The object is already being destroyed. Can't destroy it again.");
			return;
		}

		GetComponent<TweenRotation>().PlayReverse();

		Destroy(gameObject,GetComponent<TweenRotation>().duration);
		isBeingDestroyed = true;

		// Clears the shared reference only if it still points at this bubble, so a newer bubble
		// stays active.
		if(activeBubble==this)
			activeBubble = null;
		else
			Debug.LogWarning("Something is wrong with information bubble system");
	}

	void Update()
	{
		for(var i = Input.touchCount - 1; i >= 0; i--)
		{
			if(Input.GetTouch(i).phase == TouchPhase.Began)
			{
				var guiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
				var ray = guiCamera.ScreenPointToRay(new Vector3(Input.GetTouch(i).position.x, Input.GetTouch(i).position.y, 0));
				RaycastHit hit;
				
				// Any touch that begins outside the collider, within 100 units along the ray,
				// closes the bubble. relatedBoxCollider must be assigned before that, as the
				// openers do right after creating the bubble.
				if(!relatedBoxCollider.Raycast(ray, out hit, 100f) && !isBeingDestroyed)
					destroySelf();
			}
		}

		//General Countdown
		durationLeft -= Time.deltaTime;
		if(durationLeft <= 0f && !isBeingDestroyed)
			destroySelf();
	}

	public void SetInformationLabel(string aMessage)
	{
		informationLabel.text = aMessage;

		backgroundSprite.ResetAndUpdateAnchors(); // Updates the size. No need for ForceUpdateAnchors

		var localPosition = bubbleArrow.transform.localPosition;
		// The arrow sits 10 units above the top edge of the background.
		bubbleArrow.transform.localPosition = new Vector3(localPosition.x,backgroundSprite.height/2 + 10f, localPosition.z);
	}
	
	public void PutBubbleArrowTo(float f)
	{
		var localPosition = bubbleArrow.transform.localPosition;
		// f is a fraction of the width measured from the left edge. With a width of 200, 0.25
		// gives x = -50 and 0.75 gives x = 50.
		bubbleArrow.transform.localPosition = new Vector3(backgroundSprite.width * f - backgroundSprite.width/2,localPosition.y, localPosition.z);
	}
}
