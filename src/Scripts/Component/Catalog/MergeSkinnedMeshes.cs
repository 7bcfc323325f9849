/*
 * At Start, merges the skinned mesh renderers under this object into one renderer on it. Their
 * submeshes, bones and materials are concatenated into a new mesh, and the source GameObjects are
 * then destroyed. Renderers on a GameObject with this object's name, and meshes with blend shapes,
 * are skipped and left in place.
 */
using System.Collections.Generic;
using UnityEngine;

public class MergeSkinnedMeshes : MonoBehaviour
{
  public bool includeBlendshape;
  public SkinnedMeshRenderer mergedSMR;

  private void Start ()
  {
    MergeAll (false);
  }

  public void Merge (SkinnedMeshRenderer[] smrList, bool mergeSubMeshes = false)
  {
    if (smrList != null && smrList.Length > 0)
    {
      List<CombineInstance> combineInstances = new List<CombineInstance> ();
      List<Material> materials = new List<Material> ();
      List<Transform> bones = new List<Transform> ();
      List<GameObject> destroyableGos = new List<GameObject> ();

      foreach (SkinnedMeshRenderer smr in smrList)
      {
        // GetComponentsInChildren also returns this object's own renderer, and the name check
        // excludes it.
        if (smr.name == gameObject.name || (smr.sharedMesh != null && smr.sharedMesh.blendShapeCount > 0))
          continue;

        for (int i = 0; i < smr.sharedMesh.subMeshCount; i++)
        {
          CombineInstance ci = new CombineInstance ();
          ci.mesh = smr.sharedMesh;
          ci.subMeshIndex = i;
          combineInstances.Add (ci);
        }
        bones.AddRange (smr.bones);
        materials.AddRange (smr.sharedMaterials);

        destroyableGos.Add (smr.gameObject);
      }

      mergedSMR.sharedMesh = new Mesh ();
      // With useMatrices false, vertex positions are kept as stored and each source's transform is
      // ignored; bones and materials line up with the submeshes in list order.
      mergedSMR.sharedMesh.CombineMeshes (combineInstances.ToArray (), mergeSubMeshes, false);
      mergedSMR.bones = bones.ToArray ();
      mergedSMR.materials = materials.ToArray ();
      mergedSMR.updateWhenOffscreen = true;

      mergedSMR.sharedMesh.RecalculateNormals();
      mergedSMR.sharedMesh.RecalculateBounds();
      
      foreach(Material m in mergedSMR.sharedMaterials)
      {
        m.RefreshMaterialShader();
      }
      
      foreach (GameObject go in destroyableGos) {
        // Sources are destroyed only after the merged mesh has been built from their shared
        // meshes.
        DestroyImmediate (go);
      }
    }
  }

  [ContextMenu("Merge")]
  public void MergeAll (bool mergeSubMeshes = false)
  {
    if (mergedSMR == null) {
      mergedSMR = NGUITools.AddMissingComponent<SkinnedMeshRenderer> (gameObject);
    }

    Merge (gameObject.GetComponentsInChildren<SkinnedMeshRenderer> (), mergeSubMeshes);
  }
}
