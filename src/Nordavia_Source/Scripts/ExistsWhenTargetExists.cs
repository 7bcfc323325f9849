/*
 * Destroys its own object once the target reference becomes null.
 */
using UnityEngine;

public class ExistsWhenTargetExists : MonoBehaviour {

	public GameObject  target;
	void Update () {

		if(target == null)
		{
			Util.SafetyDestroy(gameObject);
		}
	}
}
