using UnityEngine;

/// <summary>
/// A piece of interface (an arrow, a frame) that stands beside a target and points at it, following the target
/// every frame; it removes itself when its time is up or when the target is gone.
/// </summary>
public abstract class PointTowardsUIBase : MonoBehaviour
{
    /// <summary>The way the sprite points before it is turned.</summary>
    public enum DefaultOrientation
    {
        Left,
        Right,
        Up,
        Down
    }

    public DefaultOrientation defaultOrientation = DefaultOrientation.Left;

    public Vector3 targetOffset;

    public Vector3 selfOffset;

    protected Transform target;

    private float destroyTime;

    protected Transform SelfTransform
    {
        get { return transform; }
    }

    /// <summary>Zero or less keeps it until its target is gone.</summary>
    protected void SetLifetime(float destroyAfterSeconds)
    {
        destroyTime = destroyAfterSeconds > 0f ? Time.time + destroyAfterSeconds : 0f;
    }

    protected virtual Vector3 GetTargetPosition()
    {
        return target != null ? target.position : SelfTransform.position;
    }

    protected virtual void PositionSelf()
    {
        if (target == null)
        {
            return;
        }
        SelfTransform.position = GetTargetPosition() + selfOffset;
    }

    protected virtual void PointTowardsTarget()
    {
        if (target == null)
        {
            return;
        }
        Vector3 direction = GetTargetPosition() + targetOffset - SelfTransform.position;
        direction.z = 0f;
        if (direction.sqrMagnitude < 0.000001f)
        {
            return;
        }
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - OrientationAngle(defaultOrientation);
        SelfTransform.rotation = Quaternion.Euler(0f, 0f, angle);
    }

    private static float OrientationAngle(DefaultOrientation orientation)
    {
        switch (orientation)
        {
            case DefaultOrientation.Right:
                return 0f;
            case DefaultOrientation.Up:
                return 90f;
            case DefaultOrientation.Down:
                return -90f;
            default:
                return 180f;
        }
    }

    /// <summary>Moves it under another parent (a scroll view, a card) where it stays, so it scrolls and clips with it.</summary>
    public PointTowardsUIBase BeChildOf(Transform parent)
    {
        SelfTransform.SetParent(parent, true);
        gameObject.SetLayerRecursive(parent.gameObject.layer);
        return this;
    }

    public T BeChildOf<T>(Transform parent) where T : PointTowardsUIBase
    {
        return (T)BeChildOf(parent);
    }

    protected virtual void Update()
    {
        if (target == null || (destroyTime > 0f && Time.time >= destroyTime))
        {
            Destroy(gameObject);
            return;
        }
        PositionSelf();
        PointTowardsTarget();
    }
}
