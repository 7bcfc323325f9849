/*
 * Caches decoration materials and model prefabs loaded from asset bundles, keyed by the name used
 * both for the bundle and the asset. Callers receive a new Material or an instantiated GameObject,
 * leaving the cached asset untouched. ClearDecorationStorage empties both caches together once the
 * material cache grows past storageLimit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using System;

public static class DecorationModelStorage
{
    #region Variables
    private static int storageLimit = 30; 
    private static Dictionary<string, Material> decorationMaterialStorage = new Dictionary<string, Material>();
    private static Dictionary<string, GameObject> decorationMeshStorage = new Dictionary<string, GameObject>();
    #endregion

    #region Methods

    public static IEnumerator GetDecorationMaterial(string matName, Action<Material> callback)
    {
        if (!decorationMaterialStorage.ContainsKey(matName))
        {
            yield return SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(matName, (ab) =>
            {
                // Checked again because another coroutine may have cached the same name while this
                // one waited.
                if (!decorationMaterialStorage.ContainsKey(matName))
                {
                    decorationMaterialStorage.Add(matName, ab.LoadAsset(matName, typeof(Material)) as Material);
                }
            }, null);
        }

        if (callback != null)
        {
            // A new Material is built from the cached one, so changes a caller makes do not reach
            // the cache.
            callback(new Material(decorationMaterialStorage[matName]));
        }
    }

    public static IEnumerator GetDecorationModel(string meshName, Action<GameObject> callback)
    {   
        GameObject decorGO = null;
        // A cached entry that compares equal to null, as a destroyed Unity object does, is
        // reloaded too.
        if (!decorationMeshStorage.ContainsKey(meshName) || decorationMeshStorage[meshName] == null)
        {
            yield return SingletonComponent<AssetBundleManager>.Instance.GetAssetBundle(meshName,(ab)  =>
            {
                if (!decorationMeshStorage.ContainsKey(meshName) || decorationMeshStorage[meshName] == null)
                {
                    // Indexer assignment replaces a null entry, where Add would throw on the
                    // existing key.
                    decorationMeshStorage[meshName] = ab.LoadAsset(meshName, typeof(GameObject)) as GameObject;
                }

                decorGO = decorationMeshStorage[meshName];
            }, null);
        }

        if(callback != null)
        {
            if (decorGO == null)
            {
                decorGO = decorationMeshStorage[meshName];
            }

            callback(MonoBehaviour.Instantiate<GameObject>(decorGO));
        }
    }

    public static void ClearDecorationStorage()
    {
        // Only the material count is checked: 31 materials clear both caches, while 30 clear
        // nothing.
        if (decorationMaterialStorage.Count > storageLimit)
        {
            decorationMaterialStorage.Clear();
            decorationMeshStorage.Clear();
        }
    }

    #endregion
}
