/*
 * Gives the object's renderer recoloured copies of its stored materials and can restore the stored
 * ones. The stored list is taken from the MeshRenderer, or else the SkinnedMeshRenderer, either at
 * Start or from a context menu entry. ApplyEffect builds new materials from that list without
 * changing it, so the originals stay available. RevertToOriginalMaterial puts the list back on the
 * renderer and clears it, so a later apply or revert first needs the materials stored again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaturateMaterialEffect : MonoBehaviour
{
	public RenderTexture renderTexture;

	[SerializeField]
	private List<Material> targetMaterials = null;

	[SerializeField]
	private bool storeTargetMaterialAtStart = true;

	[ContextMenu("Apply Effect")]
	private void ApplyEffect()
	{
		// The stored list is null until StoreTargetMaterial runs and again after a revert, so
		// there is nothing to copy from.
		if (targetMaterials == null)
		{
			Debug.LogError("The original materials are not stored");
			return;
		}
		List<Material> newMaterialList = new List<Material>();
		for (int i = 0; i < targetMaterials.Count; i++)
		{
			// Each copy gets its own clone of the main texture, so changing pixels leaves the
			// original material and texture untouched. The cast assumes the main texture is a
			// readable Texture2D.
			Material newMaterial = new Material(targetMaterials[i]);
			newMaterial.mainTexture = Instantiate(newMaterial.mainTexture);
			Color[] pixels = (newMaterial.mainTexture as Texture2D).GetPixels();
			for (int j = 0; j < pixels.Length; j++)
			{
				// Each channel of each pixel is shifted by its own random amount in [-0.2, 0.2].
				// For example, a red value of 0.5 ends up somewhere between 0.3 and 0.7.
				pixels[j].r += Random.Range(-0.2f, 0.2f);
				pixels[j].g += Random.Range(-0.2f, 0.2f);
				pixels[j].b += Random.Range(-0.2f, 0.2f);
			}
			(newMaterial.mainTexture as Texture2D).SetPixels(pixels);
			(newMaterial.mainTexture as Texture2D).Apply();
			newMaterialList.Add(newMaterial);
		}
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		if (meshRenderer != null)
		{
			// A MeshRenderer takes priority; the skinned renderer is used only when no
			// MeshRenderer is present.
			meshRenderer.sharedMaterials = newMaterialList.ToArray();
		}
		else if (skinnedMeshRenderer != null)
		{
			skinnedMeshRenderer.sharedMaterials = newMaterialList.ToArray();
		}
		else
		{
			Debug.LogError("Target doesn't have MeshRenderer/SkinnedMeshRenderer on it");
			return;
		}
	}

	[ContextMenu("Revert to Original Material")]
	private void RevertToOriginalMaterial()
	{
		if (targetMaterials == null)
		{
			Debug.LogError("Doesn't have original materials stored");
			return;
		}
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.sharedMaterials = targetMaterials.ToArray();
			// Clearing the list after restoring makes a second revert log an error instead of
			// reapplying.
			targetMaterials = null;
		}
		else if (skinnedMeshRenderer != null)
		{
			skinnedMeshRenderer.sharedMaterials = targetMaterials.ToArray();
			targetMaterials = null;
		}
		else
		{
			Debug.LogError("Target doesn't have MeshRenderer/SkinnedMeshRenderer on it");
			return ;
		}
	}

	private void Start()
	{
		// Stores at Start only when the serialized list is non-null; the list's current contents
		// are then replaced by the renderer's materials.
		if (storeTargetMaterialAtStart && targetMaterials != null)
		{
			StoreTargetMaterial();
		}

		renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
	}
	
	[ContextMenu("Store Original Material")]
	private void StoreTargetMaterial()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		SkinnedMeshRenderer skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		if (meshRenderer != null)
		{
			targetMaterials = new List<Material>(meshRenderer.sharedMaterials);
		}
		else if (skinnedMeshRenderer != null)
		{
			targetMaterials = new List<Material>(skinnedMeshRenderer.sharedMaterials);
		}
		else
		{
			Debug.LogError("Target doesn't have MeshRenderer/SkinnedMeshRenderer on it");
			return ;
		}
	}
}
