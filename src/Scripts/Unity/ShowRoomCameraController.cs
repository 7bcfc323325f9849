/*
 * Scrolls a camera sideways at an adjustable speed in the show room. It uses the
 * CameraScrollController on the same object only to read background limits, after disabling it.
 * IncreaseSpeed and DecreaseSpeed clamp speed to -5..5, and StopCamera toggles between stopped and
 * the last nonzero speed.
 */
using UnityEngine;
using System.Collections;

public class ShowRoomCameraController : MonoBehaviour {
	public Camera targetCamera;
	
	private float lastSpeed = 1.0f;
	private CameraDirection cameraDirection = CameraDirection.Right;
	private readonly float maxSpeed = 5.0f;
	private readonly float minSpeed = -5.0f;
	
	private CameraScrollController cameraController;
	public float speed = 1.0f;
	
	public void DecreaseSpeed(float sVal) {
		speed -= sVal;
		CheckSpeed();
	}
	
	public void IncreaseSpeed(float sVal) {
		speed += sVal;
		CheckSpeed();
	}
	
	/// <summary>
	/// Works as a pause toggle: a speed of 3 becomes 0 with lastSpeed 3, and a second call restores
	/// 3.
	/// </summary>
	public void StopCamera() {
		if (Mathf.Abs(speed) > float.Epsilon) {
			lastSpeed = speed;
			speed = 0;
		} else {
			speed = lastSpeed;
		}
	}
	
	private void CheckSpeed() {
		speed = Mathf.Clamp(speed, minSpeed, maxSpeed);
	}
	
	private IEnumerator Start () {
		if (targetCamera == null) {
			targetCamera = gameObject.GetComponent<Camera>();
		}
		
		if (cameraController == null) {
			cameraController = gameObject.GetComponent<CameraScrollController>();
		}
		
		// The scroll controller is disabled after a 0.1 s delay, and Update keeps calling its
		// limit methods directly while it stays disabled.
		yield return new WaitForSeconds(0.1f);
		cameraController.enabled = false;
	}
	
	private void Update () {
		if (targetCamera != null && Mathf.Abs(speed) > float.Epsilon) {
			cameraController.RefreshBackgroundLimits();
			CameraDirection newDirection = cameraController.CheckBackgroundLimits();
			
			// When the limit check reports the same direction twice in a row, the camera is pushed
			// back by twice its last step, stopped, and marked Center. Otherwise it keeps moving.
			if (cameraDirection == CameraDirection.None || cameraDirection != newDirection) {
				targetCamera.transform.position += new Vector3(speed * Time.deltaTime, 0.0f, 0.0f);
				cameraDirection = newDirection;
			} else {
				targetCamera.transform.position -= new Vector3(speed * Time.deltaTime * 2 , 0.0f, 0.0f);
				speed = 0.0f;
				cameraDirection = CameraDirection.Center;
			}
		}
	}
}
