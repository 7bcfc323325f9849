/*
 * Replaces the global physics gravity on Start and restores the earlier value on destroy, unless
 * gravity has been changed again in the meantime.
 */
using UnityEngine;

public class SetGravity : MonoBehaviour {

	private Vector3 previousGravity;
	public Vector3 gravity = new Vector3(0f,-9.8f,0f);

	void OnDestroy()
	{
		if(gravity == Physics.gravity)
			Physics.gravity = previousGravity;
	}
	
	void Start ()
	{
		previousGravity = Physics.gravity;
		Physics.gravity = gravity;
	}
}
