/*
 * Moves this object in world space along a fixed direction at a set speed, one step per frame
 * inside a coroutine. The setters return the component so calls can be chained before StartMoving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveInDirection : MonoBehaviour
{
  #region Serialized Fields
  [SerializeField] private float speed;
  [SerializeField] private Vector3 direction = Vector3.zero;
  #endregion Serialized Fields

  #region References
  private UnityEngine.Transform selfTransform = null;
  #endregion References

  #region Properties
  private UnityEngine.Transform SelfTransform
  {
    get {
      if(selfTransform == null)
      {
        selfTransform = transform;
      }

      return selfTransform;
    }
  }
  #endregion Properties

  #region Public setters
  public MoveInDirection SetDirection(Vector3 dir)
  {
    direction = dir;

    return this;
  }

  public MoveInDirection SetSpeed(float s)
  {
    speed = s;

    return this;
  }
  #endregion Public setters

  #region Public Methods
  public Coroutine StartMoving()
  {
    return StartCoroutine(MoveRoutine());
  }

  public void StopMoving()
  {
    // Stops every coroutine on this component, so routines from repeated StartMoving calls all end
    // here.
    StopAllCoroutines();
  }
  #endregion Public Methods

  #region Routines
  private IEnumerator MoveRoutine()
  {
    while(true)
    {
      // Normalizing makes speed mean units per second whatever the direction's length; a zero
      // direction normalizes to zero and the object stays still.
      var displacement = direction.normalized * speed * Time.deltaTime;

      SelfTransform.position += displacement;

      yield return null;
    }
  }
  #endregion Routines
}
