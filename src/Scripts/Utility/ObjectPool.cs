/*
 * Keeps, for each prefab, a list of inactive instances parked under one persistent root object,
 * plus a record of which prefab each live instance came from. Spawn takes the last pooled instance
 * of a prefab or instantiates a new one, and records it. Recycle uses that record to return the
 * instance to its prefab's list, deactivated and under the root, and destroys an object that has
 * no record. CreatePool only fills a list beforehand, since Recycle also creates lists. The
 * component overloads pass through to the GameObject ones.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of prefabs to spawn again instead of instantiating: CreatePool makes some beforehand, Spawn
/// takes one (or instantiates), Recycle puts an object back, deactivated, after its IPoolable components let go.
/// </summary>
public static class ObjectPool
{
    /// <summary>
    /// Keyed by prefab; each list holds inactive instances under PoolRoot, and Spawn takes them
    /// from the end.
    /// </summary>
    private static readonly Dictionary<GameObject, List<GameObject>> pooledObjects = new Dictionary<GameObject, List<GameObject>>();
    /// <summary>
    /// Maps each live instance to its prefab from Spawn until Recycle; Recycle needs this entry to
    /// find the right list.
    /// </summary>
    private static readonly Dictionary<GameObject, GameObject> spawnedObjects = new Dictionary<GameObject, GameObject>();
    private static Transform poolRoot;

    private static Transform PoolRoot
    {
        get
        {
            // Unity's == also counts a destroyed root as null, so a new root is made if the old
            // one is gone; DontDestroyOnLoad keeps pooled instances through scene loads.
            if (poolRoot == null)
            {
                GameObject rootObject = new GameObject("_ObjectPool");
                Object.DontDestroyOnLoad(rootObject);
                poolRoot = rootObject.transform;
            }
            return poolRoot;
        }
    }

    public static void CreatePool(GameObject prefab, int initialPoolSize)
    {
        if (prefab == null)
        {
            return;
        }
        List<GameObject> list;
        if (!pooledObjects.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            pooledObjects.Add(prefab, list);
        }
        // Only tops up the list: a list of 2 with size 5 gets 3 new instances, and a list already
        // at or above the size, or a size of zero or less, gets none.
        while (list.Count < initialPoolSize)
        {
            GameObject created = Object.Instantiate(prefab, PoolRoot);
            created.SetActive(false);
            list.Add(created);
        }
    }

    public static GameObject Spawn(GameObject prefab)
    {
        return Spawn(prefab, null);
    }

    public static GameObject Spawn(GameObject prefab, Transform parent)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject spawned = null;
        List<GameObject> list;
        if (pooledObjects.TryGetValue(prefab, out list))
        {
            // Drops pooled instances that were destroyed while they sat in the pool, so a dead
            // object is never handed out.
            list.RemoveAll(pooled => pooled == null);
            if (list.Count > 0)
            {
                // Taking the last element avoids shifting the rest of the list on removal.
                spawned = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                // Passing false keeps the pooled local transform instead of preserving the world
                // position.
                spawned.transform.SetParent(parent, false);
                spawned.SetActive(true);
            }
        }
        if (spawned == null)
        {
            spawned = parent == null ? Object.Instantiate(prefab) : Object.Instantiate(prefab, parent);
        }
        // Uses the indexer rather than Add, so an instance that is already recorded is overwritten
        // instead of throwing.
        spawnedObjects[spawned] = prefab;
        return spawned;
    }

    public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 localPosition)
    {
        GameObject spawned = Spawn(prefab, parent);
        if (spawned != null)
        {
            spawned.transform.localPosition = localPosition;
        }
        return spawned;
    }

    /// <summary>Spawns under an interface parent, on its layer, with a plain local transform.</summary>
    public static GameObject SpawnUi(this GameObject prefab, GameObject parent)
    {
        GameObject spawned = Spawn(prefab, parent == null ? null : parent.transform);
        if (spawned != null && parent != null)
        {
            Util.SetUiParent(spawned, parent);
        }
        return spawned;
    }

    public static void Recycle(GameObject spawned)
    {
        if (spawned == null)
        {
            return;
        }
        // Runs before the record check, so an object that is about to be destroyed also releases
        // its state; true includes inactive children.
        foreach (IPoolable poolable in spawned.GetComponentsInChildren<IPoolable>(true))
        {
            poolable.PrepareForPool();
        }

        GameObject prefab;
        // Objects without a record are destroyed rather than pooled: ones this class never
        // spawned, or ones already recycled.
        if (!spawnedObjects.TryGetValue(spawned, out prefab))
        {
            Object.Destroy(spawned);
            return;
        }
        spawnedObjects.Remove(spawned);
        List<GameObject> list;
        if (!pooledObjects.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            pooledObjects.Add(prefab, list);
        }
        spawned.SetActive(false);
        spawned.transform.SetParent(PoolRoot, false);
        list.Add(spawned);
    }

    /// <summary>Pools the game object of a component prefab (an atlas template, a widget).</summary>
    public static void CreatePool<T>(T prefab, int initialPoolSize) where T : Component
    {
        if (prefab != null)
        {
            CreatePool(prefab.gameObject, initialPoolSize);
        }
    }

    public static T Spawn<T>(T prefab) where T : Component
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject spawned = Spawn(prefab.gameObject, null);
        // A non-null prefab always yields an instance here; the result is null only if the prefab
        // lacks T.
        return spawned.GetComponent<T>();
    }

    public static void Recycle<T>(T spawned) where T : Component
    {
        if (spawned != null)
        {
            Recycle(spawned.gameObject);
        }
    }
}
