/*
 * Keeps a list of GameObjects parented under this object, pushed aside on the x axis and
 * deactivated, so callers can look them up by index or predicate and take or return them.
 * registerGameObject appends to the list, reparents the object, shifts it right and deactivates it
 * either at once or one frame later. getGameObject hands out an entry only while it is inactive,
 * and giveGameObjectBack reparents it and deactivates it again. Indexes are list positions, so
 * UnregisterGameObject and SortObjects change which object an index refers to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using SyviTec;
using FluxCore;

public class InactiveGameObjectStorage : MonoBehaviour 
{
  private Transform _selfTransform = null;

  private Transform SelfTransform
  {
    get
    {
      if(_selfTransform == null)
      {
        _selfTransform = transform;
      }

      return _selfTransform;
    }
  }


  private List<GameObject> registeredObjects = new List<GameObject>();
  /// <summary>
  /// Extra x offset for each new object, grown by 0.1 per registration: the first object moves
  /// 100.1 units and the second 100.2.
  /// </summary>
  private float nextX = 0.1f;
  
  public int IndexOfRegisteredObject(GameObject registeredObject)
  {
    return registeredObjects.IndexOf(registeredObject);
  }
  
  public GameObject GetRegisteredGameObject(int index)
  {
    if(index < 0 || index >= registeredObjects.Count)
    {
      LogManager.Instance.logError(FluxUtils.stringArrayToString(new string[] {
          "Given index is invalid: ",
          index.ToString ()
      }));
      return null;
    }
    
    return registeredObjects[index];
  }

  public GameObject GetRegisteredGameObject(System.Func<GameObject, bool> predicate)
  {
    // List.Find returns null when no entry matches the predicate.
    return registeredObjects.Find((GameObject GO) => {
      return predicate(GO);
    });
  }
  
  public GameObject registerGameObject (GameObject go, bool makeObjectInactive = true)
  {
    registeredObjects.Add (go);

    go.transform.parent = SelfTransform;
    // Translate defaults to the object's own axes, so the shift follows its rotation.
    go.transform.Translate (Vector3.right * nextX + Vector3.right * 100);
    nextX += 0.1f;
    
    if (makeObjectInactive) {
      go.SetActive (false);
    }
    
    // This only happens when makeObjectInactive was false and the object is active; it is then
    // deactivated on the next frame.
    if (go.activeInHierarchy) {
      StartCoroutine (MakeInactive (go));
    }
    
    
    return go;
  }
  
  public void UnregisterGameObject (GameObject go)
  {
    registeredObjects.Remove (go);
  }
  
  private IEnumerator MakeInactive (GameObject go)
  {
    yield return null;
    go.SetActive (false);
  }
  
  public void giveGameObjectBack (GameObject go, bool makeObjectInactive = true)
  {
    go.transform.parent = this.SelfTransform;
    if (makeObjectInactive) {
      go.SetActive (false);
    }
  }
  
  public GameObject getGameObject (int index)
  {
    if (index < 0 || index >= registeredObjects.Count) {
      return null;
    }
    
    // An active entry counts as already handed out, so null is returned.
    if (registeredObjects [index].gameObject.activeSelf) {
      return null;
    }
    
    return registeredObjects [index];
  }
  
  /// <summary>
  /// Unlike getGameObject, this returns the entry whatever its active state.
  /// </summary>
  public GameObject initialGetGameObject(int index)
  {
    if (index < 0 || index >= registeredObjects.Count) {
      return null;
    }

    return registeredObjects[index];
  }
  
  public int getRegisteredObjectCount ()
  {
    return registeredObjects.Count;
  }
  
  public void SortObjects(System.Comparison<GameObject> comparison)
  {
    registeredObjects.Sort (comparison);
  }
}
