/*
 * Every frame, makes each SkinnedMeshRenderer under this object update offscreen and recalculates
 * its shared mesh's normals and bounds.
 */
using UnityEngine;

public class ReboundSkinnedMeshRenderer : MonoBehaviour
{
	void Update()
	{
		SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>(true);

		foreach (var smr in smrs)
		{
			smr.updateWhenOffscreen = true;
			smr.sharedMesh.RecalculateNormals();
			smr.sharedMesh.RecalculateBounds();
		}
	}
}
