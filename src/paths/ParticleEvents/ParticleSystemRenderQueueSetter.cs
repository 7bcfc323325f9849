/*
 * On Awake or from the context menu, gives each ParticleSystemRenderer under this object, inactive
 * ones included, a copy of its shared material with renderQueue set (3000 by default). The shared
 * asset itself stays unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemRenderQueueSetter : MonoBehaviour
{
	public int renderQueue = 3000;

	void Awake()
	{
		SetRenderQueue();
	}

	[ContextMenu("Set Render Queue")]
	void SetRenderQueue()
	{
		var componentsInChildren = new List<ParticleSystemRenderer>(GetComponentsInChildren<ParticleSystemRenderer>(true));
		foreach (var particleSystemRenderer in componentsInChildren)
		{
			var newMaterial = new Material(particleSystemRenderer.sharedMaterial);
			newMaterial.renderQueue = renderQueue;
			particleSystemRenderer.material = newMaterial;
		}
	}
}
