/*
 * Every frame, turns off updateWhenOffscreen on all skinned mesh renderers under this object,
 * inactive ones included.
 */
using UnityEngine;

public class CloseUpdateWhenOffscreen : MonoBehaviour {


	void Update () {

		foreach ( SkinnedMeshRenderer smr in GetComponentsInChildren<SkinnedMeshRenderer>(true)) {
			smr.updateWhenOffscreen = false;
		}
	
	}
}
