/*
 * Places this object between two reference transforms: setting Progress clamps the value to 0..1
 * and linearly interpolates local position and local Euler angles from the begin transform to the
 * end transform. Awake caches this object's transform and applies progress 0. Update reassigns
 * Progress every frame, so edits to the public field or to the reference transforms take effect.
 */
using UnityEngine;

public class InBetweenTransform : MonoBehaviour {

  public float progress = 0;
  [SerializeField] private Transform beginTransform = null;
  [SerializeField] private Transform endTransform = null;

  private Transform selfTransform = null;
  
  public float Progress
  {
    get
    {
      return progress;
    }
    
    set
    {
      if(value < 0)
      {
        progress = 0;
      }
      else if(value > 1)
      {
        progress = 1;
      }
      else
      {
        progress = value;
      }

      selfTransform.localPosition = Vector3.Lerp(beginTransform.localPosition, endTransform.localPosition, progress);
      selfTransform.localEulerAngles = Vector3.Lerp(beginTransform.localEulerAngles, endTransform.localEulerAngles, progress);
    }
  }

  public void setBeginTransform(Transform t)
  {
    beginTransform = t;
  }

  public void setEndTransform(Transform t)
  {
    endTransform = t;
  }

  // Use this for initialization
  void Awake () 
  {
    selfTransform = transform;
    Progress = 0f;
  }
	
	// Update is called once per frame
	void Update () 
  {
    Progress = Progress;
	}
}
