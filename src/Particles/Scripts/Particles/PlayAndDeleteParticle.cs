/*
 * Stops this object's ParticleSystem, waits playDelay seconds, then plays it together with its
 * children. The GameObject is destroyed after the system's duration; without a ParticleSystem the
 * routine does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayAndDeleteParticle : MonoBehaviour
{
	public float playDelay;

	IEnumerator Start()
	{
		var ps = GetComponent<ParticleSystem>();
		
		if (ps == null)
		{
			yield break;
		}
		
		ps.Stop();
		
		yield return new WaitForSeconds(playDelay);
		ps.Play(true);

		Destroy(gameObject, ps.duration);
	}
}
