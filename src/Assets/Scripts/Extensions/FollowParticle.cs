using System;
using UnityEngine;

/// <summary>
/// A particle effect that follows its target every frame, and when the target is gone calls back and destroys itself.
/// </summary>
public class FollowParticle : MonoBehaviour
{
    public GameObject target;
    public Action onTargetDestroy;

    private bool _hadTarget;

    private void LateUpdate()
    {
        if (target != null)
        {
            _hadTarget = true;
            transform.position = target.transform.position;
            return;
        }

        if (_hadTarget)
        {
            _hadTarget = false;
            if (onTargetDestroy != null)
            {
                onTargetDestroy();
            }
            Destroy(gameObject);
        }
    }
}
