/*
 * Applies typed values to two camera scroll settings and to a walk speed shared by the RVO agent
 * and the player controller. Any controller not assigned in the inspector is looked up in the
 * scene at Start.
 */
#region

using Pathfinding.RVO;
using UnityEngine;

#endregion

public class WalkSpeedPanelUI : MonoBehaviour
{
	public PlayerController playerController;

	public RVOController rvoController;

	public UIInput slideDeceleration;

	public UIInput slideSpeed;

	public UIInput walkSpeed;

	// For UI Event Delegate
	public void SlideDecelerationApplied()
	{
		var cam = Camera.main.GetComponent<CameraScrollController>();
		cam.deceleration = float.Parse(slideDeceleration.value);
	}

	// For UI Event Delegate
	public void SlideSpeedApplied()
	{
		var cam = Camera.main.GetComponent<CameraScrollController>();
		cam.slideSpeed = float.Parse(slideSpeed.value);
	}

	// For UI Event Delegate
	public void WalkSpeedApplied()
	{
		// The input is clamped to 1..30, written back, and then divided by ten. For example,
		// typing 45 stores 30 and sets speed 3, and typing 0.5 stores 1 and sets 0.1.
		var clampedValue = Mathf.Clamp(float.Parse(walkSpeed.value), 1.0f, 30.0f);
		walkSpeed.value = clampedValue.ToString();

		var value = float.Parse(walkSpeed.value)/10;
		// Either controller may be absent. The speed is only applied to whichever one was found.
		if (rvoController != null)
		{
			rvoController.maxSpeed = value;
		}

		if (playerController != null)
		{
			playerController.defaultSpeed = value;
		}
	}

	#region Messages

	private void Start()
	{
		if (rvoController == null)
		{
			rvoController = FindObjectOfType<RVOController>();
		}
		if (playerController == null)
		{
			playerController = FindObjectOfType<PlayerController>();
		}
	}

	#endregion
}
