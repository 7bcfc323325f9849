/*
 * Sets the main camera's field of view and local Z by interpolating between two presets according
 * to the screen's aspect ratio.
 */
using UnityEngine;

[System.Serializable]
public struct CameraOption {

	public CameraOption(float a, float f, float z) {
		aspectRatio = a;
		fieldOfView = f;
		localZ = z;
	}

	public float aspectRatio;
	public float fieldOfView;
	public float localZ;
}

public class CameraViewFixer : MonoBehaviour {

	public CameraOption maxAspectCameraOption;
	public CameraOption minAspectCameraOption;

	public void FixCamera() {

		float curAspectRatio = (float)Screen.width / Screen.height;
		// Maps the aspect ratio to a 0–1 fraction between the presets. For example, with presets
		// at 1.33 and 1.78, a 1.6 screen gives (1.6 − 1.33) / 0.45 = 0.6. Mathf.Lerp clamps the
		// fraction, so screens outside the range get the nearest preset.
		float convertCoef = (curAspectRatio - minAspectCameraOption.aspectRatio) * ( 1 / (maxAspectCameraOption.aspectRatio - minAspectCameraOption.aspectRatio));

		Camera.main.fieldOfView = 
			Mathf.Lerp(minAspectCameraOption.fieldOfView,
			           maxAspectCameraOption.fieldOfView,
			           convertCoef);

		Vector3 cameraPos = Camera.main.transform.localPosition;
		cameraPos.z = Mathf.Lerp(minAspectCameraOption.localZ,
		                         maxAspectCameraOption.localZ,
		                         convertCoef);

		Camera.main.transform.localPosition = cameraPos;
	}

	void Start () {
		FixCamera();
	}
}
