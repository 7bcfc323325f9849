/*
 * Caches the materials, mesh prefabs and bone-name text of character parts in three static
 * dictionaries keyed by asset name. Each entry is loaded from an asset bundle of the same name on
 * first request. GetCharacterMaterial hands out a new Material built from the cached one, so
 * callers can change it without altering the cache. GetCharacterModel hands out the renderer found
 * on the cached prefab. Bone text is stored only when a model is loaded, so GetCharacterBones
 * needs GetCharacterModel to have run first for that mesh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FluxCore;

public static class CharacterPartStorage
{
    static readonly Dictionary<string, string> charPartBoneStorage = new Dictionary<string, string>();
    static readonly Dictionary<string, Material> charPartMaterialStorage = new Dictionary<string, Material>();
    static readonly Dictionary<string, GameObject> charPartMeshStorage = new Dictionary<string, GameObject>();

    /// <summary>
    /// ClearCharacterStorage empties the caches only when more than this many materials are held.
    /// </summary>
    static int storageLimit = 30;

    public static string GetCharacterBones(string meshName)
    {
        if (charPartBoneStorage.ContainsKey(meshName))
        {
            return charPartBoneStorage[meshName];
        }
        // Logs and returns an empty string when the model's bones have not been loaded.
        SingletonComponent<LogManager>.Instance.logError("Bone is null :" + meshName, LogPriority.EXTREME);
        return string.Empty;
    }

    public static IEnumerator GetCharacterMaterial(string matName, System.Action<Material> callback)
    {
        // Also reloads when the cached entry exists but compares as null, for example after the
        // material has been destroyed.
        if (!charPartMaterialStorage.ContainsKey(matName) || charPartMaterialStorage[matName] == null)
        {
            yield return SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(matName, ab =>
            {
                if (!charPartMaterialStorage.ContainsKey(matName))
                {
                    charPartMaterialStorage.Add(matName, ab.LoadAsset(matName, typeof(Material)) as Material);
                }
                else
                {
                    charPartMaterialStorage[matName] = ab.LoadAsset(matName, typeof(Material)) as Material;
                }
            });
        }

        // preserve original value from storage
        if (callback != null)
        {
            callback(new Material(charPartMaterialStorage[matName]));
        }
    }

    public static IEnumerator GetCharacterModel(string meshName, System.Action<SkinnedMeshRenderer> callback)
    {
        SkinnedMeshRenderer skinnedMesh = null;
        if (!charPartMeshStorage.ContainsKey(meshName))
        {
            yield return SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(meshName, ab =>
            {
                if (!charPartMeshStorage.ContainsKey(meshName))
                {
                    charPartMeshStorage.Add(meshName, ab.LoadAsset(meshName, typeof(GameObject)) as GameObject);
                }
                // The search includes inactive children, so a prefab whose renderer object is
                // disabled still yields it.
                skinnedMesh = charPartMeshStorage[meshName].GetComponentInChildren<SkinnedMeshRenderer>(true);
                var boneNamesFile = ab.LoadAsset("bonenames_" + meshName, typeof(TextAsset)) as TextAsset;
                if (!charPartBoneStorage.ContainsKey(meshName))
                {
                    charPartBoneStorage.Add(meshName, boneNamesFile.text);
                }
            });
        }

        if (callback != null)
        {
            // On a cache hit the bundle callback never ran, so the renderer is taken from the
            // stored prefab.
            if (skinnedMesh == null)
            {
                skinnedMesh = charPartMeshStorage[meshName].GetComponentInChildren<SkinnedMeshRenderer>(true);
            }
            callback(skinnedMesh);
        }
    }

    public static void ClearCharacterStorage()
    {
        // All three caches are cleared together, and only once the material count is over the
        // limit; at or below it, the call does nothing.
        if (charPartMaterialStorage.Count > storageLimit)
        {
            charPartBoneStorage.Clear();
            charPartMaterialStorage.Clear();
            charPartMeshStorage.Clear();
        }
    }
}
