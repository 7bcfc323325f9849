/*
 * On Awake, gives NGUI's main UI camera to every ortho-fitting component in this hierarchy,
 * inactive ones included.
 */
using UnityEngine;


public class SetOrthoCameraAsNGUICamera : MonoBehaviour {

  void Awake()
  {
    var myCamera = UICamera.mainCamera;

    var ortho = GetComponentsInChildren<IHaveOrthoTargetCamera>(true);

    foreach (var item in ortho) {
      item.SetCamera (myCamera);
    }
  }
}
