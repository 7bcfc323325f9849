/*
 * Waits a set number of seconds after Start, then raises OnActionDoneCallback, whose handler added
 * in Start destroys this object. SetWaitSeconds must run before Start to replace the default of
 * zero.
 */
using UnityEngine;
using System.Collections;
using System;

public class ActionDoneAfterSeconds : MonoBehaviour, ICanProvideActionDone {

	public event System.Action OnActionDoneCallback = delegate() {};

	float waitSeconds = 0;

	public ActionDoneAfterSeconds SetWaitSeconds(float seconds)
	{
		waitSeconds = seconds;
		return this;
	}

	IEnumerator ActionCheckRoutine () {
	
		yield return new WaitForSeconds(waitSeconds);

		OnActionDoneCallback();
	}

	void Start () {
	
		OnActionDoneCallback += () => {
			Destroy(gameObject);
		};	

		StartCoroutine(ActionCheckRoutine());
	}
}
