/*
 * Raises OnActionDoneCallback once the attached Rigidbody has had exactly zero speed for ten
 * frames in a row. The handler added in Start then destroys the object.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(Rigidbody))]
public class ActionDoneOnZeroVelocity : MonoBehaviour, ICanProvideActionDone {

	public event System.Action OnActionDoneCallback = delegate() {};

	Rigidbody selfRigidbody;
	/// <summary>
	/// Fetches the Rigidbody on first use and caches it.
	/// </summary>
	Rigidbody SelfRigidbody {
		get {
			if (selfRigidbody == null) {
				selfRigidbody = GetComponent<Rigidbody> ();
			}
			return selfRigidbody;
		}
	}

	int currentWaitFrameLeft = 0;

	readonly int maxWaitFrame = 10;

	//Give some time to take initial speed, becausue body maintains zero speed at start until impact happens

	IEnumerator ActionCheckRoutine () {
		while(true) {

			if(SelfRigidbody.velocity.magnitude == 0) {
				// The counter starts at 10 and any frame with motion resets it to 10. The first
				// still frame brings it to 9 and the tenth consecutive one to 0, which fires the
				// callback and ends the loop.
				if(--currentWaitFrameLeft == 0) {
					OnActionDoneCallback();
					yield break;
				}
			}else {
				currentWaitFrameLeft = maxWaitFrame;
			}

			yield return null;
		}
	}

	void Start () {
		currentWaitFrameLeft = maxWaitFrame;
		OnActionDoneCallback += () => {
			Destroy(gameObject);
		};
		StartCoroutine(ActionCheckRoutine());
	}
}
