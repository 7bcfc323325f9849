/*
 * Downloads a particle prefab from an asset bundle, parents an instance under this object at zero
 * offset, stops it and passes its ParticleSystem to afterLoadCallback. The asset name is the third
 * underscore-separated part of particleNameGroup, which must have exactly three parts with the
 * normalized locator prefix first. A null particleNameGroup defaults to the prefix plus
 * "_1_particletest", which gives the asset "particletest". The callback must be set before Start
 * resumes after the download; ParticleAnimationController sets it right after AddComponent.
 */
using System;
using System.Collections;
using FluxCore;
using UnityEngine;

public class ParticleLoadFromAssetBundle : MonoBehaviour
{
	public string particleNameGroup;

	/// <summary>
	/// The default is a no-op, so Start can invoke the callback without a null check.
	/// </summary>
	public Action<ParticleSystem> afterLoadCallback = delegate(ParticleSystem particleSystem)
	{
	};
	
	public ParticleLoadFromAssetBundle SetAfterLoadCallback(Action<ParticleSystem> callback)
	{
		afterLoadCallback = callback;
		
		return this;
	}
	
	string GetParticleAssetName()
	{
		if(IsValidParticleNameGroup()) {
			// A valid group always has three parts, so index 2 exists.
			return particleNameGroup.Split(new []{"_"}, StringSplitOptions.None)[2];
		}
		
		SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new []{
			"ParticleNameGroup is not valid: ",
			particleNameGroup
		}));
		
		return null;
	}
	
	string GetParticleNameGroupFromSelfGameObject()
	{
		return ParticleAnimationController.locatorIdentifier + "_1_particletest";
	}
	
	bool IsValidParticleNameGroup()
	{
		var splittedParticleNameGroup = particleNameGroup.Split(new []{"_"}, StringSplitOptions.None);
		// The prefix comparison is case-sensitive against the lowercase normalized prefix:
		// "particlelocator_1_fire" passes, while "ParticleLocator_1_fire" and
		// "particlelocator_fire" fail.
		if (splittedParticleNameGroup.Length != 3 || splittedParticleNameGroup[0] != ParticleAnimationController.locatorIdentifier)
		{
			return false;
		}

		return true;
	}

	IEnumerator Start() 
	{
		// Only null is replaced; an empty string fails validation instead.
		if(particleNameGroup == null)
		{
			particleNameGroup = GetParticleNameGroupFromSelfGameObject();
		}
		
		if (!IsValidParticleNameGroup())
		{
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
			{
				particleNameGroup,
				" is not a valid name group for particle. GO Name: ",
				gameObject.name
			}));
			yield break;
		}
		
		var particleAssetName = GetParticleAssetName();
		if (particleAssetName == null)
		{
			SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
			{
				"Fetched particle asset name is invalid: ParticleNameGroup: ",
				particleNameGroup,
				"  ParticleName: ",
				particleAssetName
			}));
			yield break;
		}
		
	// The bundle file is requested by asset name with a .unity3d suffix, and the coroutine resumes
	// once the download ends.
	var particleTestWWW = new WWW("http://203.0.113.130:4280/Assetbundles/Android/sd/" + particleAssetName + ".unity3d");
	yield return particleTestWWW;
	
	if (!string.IsNullOrEmpty(particleTestWWW.error) || particleTestWWW.assetBundle == null)
	{
		SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new[]
		{
			"Failed to load particle asset bundle: ",
			particleAssetName,
			" Error: ",
			particleTestWWW.error
		}));
		yield break;
	}
	
	// Loads the asset whose name matches the bundle file name.
	var particleSystemGO = Instantiate(particleTestWWW.assetBundle.LoadAsset(particleAssetName) as GameObject) as GameObject;
	Transform particleSystemTransform = particleSystemGO.transform;
	ParticleSystemRenderer particleSystemRenderer = particleSystemGO.GetComponent<ParticleSystemRenderer>();
	ParticleSystem particleSystem = particleSystemGO.GetComponent<ParticleSystem>();
	
	// Resets the local transform so the effect sits exactly on its locator.
	particleSystemTransform.parent = transform;
	particleSystemTransform.localEulerAngles = Vector3.zero;
	particleSystemTransform.localPosition = Vector3.zero;
	particleSystemTransform.localScale = Vector3.one;
			
	particleSystemRenderer.material = particleSystemRenderer.material.RefreshMaterialShader();
	particleSystem.playOnAwake = false;
	particleSystem.Stop();
	
	afterLoadCallback(particleSystem);
	// Unload(false) releases the bundle but keeps the instance already created from it.
	particleTestWWW.assetBundle.Unload(false);
		
	}
}
