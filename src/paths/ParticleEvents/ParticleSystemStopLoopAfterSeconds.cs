/*
 * After secondDelay seconds, turns off looping on the assigned ParticleSystem, or on this object's
 * own if none is assigned. The system then stops emitting once its current cycle ends.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class ParticleSystemStopLoopAfterSeconds : MonoBehaviour
{
	public ParticleSystem targetParticleSystem;

	public float secondDelay = 3f;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(secondDelay);

		if (targetParticleSystem == null && (targetParticleSystem = GetComponent<ParticleSystem>()) == null)
		{
			SingletonComponent<LogManager>.Instance.logError("Couldn't find target particle system");
			yield break;
		}

		targetParticleSystem.loop = false;
	}
}
