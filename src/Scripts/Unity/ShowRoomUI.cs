/*
 * Forwards left, right and stop button clicks to a ShowRoomCameraController, which Start finds in
 * the scene when none is assigned. Left lowers the speed by cameraSpeedStep and right raises it by
 * the same step.
 */
using UnityEngine;

public class ShowRoomUI : MonoBehaviour {
	public ShowRoomCameraController cameraController;
	public float cameraSpeedStep = 1.0f;
	
	public void LeftButtonClicked() {
		if (cameraController != null) {
			cameraController.DecreaseSpeed(cameraSpeedStep);
		}
	}
	
	public void RightButtonClicked() {
		if (cameraController != null) {
			cameraController.IncreaseSpeed(cameraSpeedStep);
		}
	}

	public void StopButtonClicked() {
		if (cameraController != null) {
			cameraController.StopCamera();
		}
	}
	
	private void Start() {
		if (cameraController == null) {	
			cameraController = FindObjectOfType(typeof(ShowRoomCameraController)) as ShowRoomCameraController;
		}
	}
}
