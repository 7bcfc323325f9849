/*
 * Adds a back-and-forth motion to the basic pointer. Each time the position is recomputed, the
 * pointer is pushed along the flat direction towards the target by a distance read from a looping
 * animation curve. Initialize loads the sprite atlas, measures the curve, then runs the base
 * setup, and OnDestroy releases the atlas.
 */
using UnityEngine;

public class PointTowardsUIAnimated : PointTowardsUIBasic
{
    [SerializeField]
    private float animationDuration = 1;

    [SerializeField]
    private float animationMovementDistance = 0.5f;

    [SerializeField]
    private AnimationCurve movementAnimationCurve = AnimationCurve.Linear(0, 0, 1, 0);

    /// <summary>
    /// Time of the curve's latest key; it is set by CalculateAnimationCurveDuration and is the loop
    /// period when the curve is read.
    /// </summary>
    private float animationCurveDuration = 1;

    public void Initialize(Transform target, com.calnero.xml.SpritePath spritePath, float destroyAfterSeconds,
        Vector3 targetOffset = default(Vector3),
        Vector3 selfOffset = default(Vector3))
    {
        StartCoroutine(ManagerBase<AtlasManager>.Instance.LoadAtlas(this,spritePath.AtlasName));
        CalculateAnimationCurveDuration();
        base.Initialize(target, spritePath, destroyAfterSeconds, targetOffset, selfOffset);
    }

    /// <summary>
    /// Both setters reposition and re-aim at once, so the new value shows straight away.
    /// </summary>
    public PointTowardsUIAnimated SetAnimationMovementDistance(float animMovementDistance)
    {
        this.animationMovementDistance = animMovementDistance;
        PositionSelf();
        PointTowardsTarget();
        return this;
    }

    public PointTowardsUIAnimated SetAnimationDuration(float animationMovementDuration)
    {
        this.animationDuration = animationMovementDuration;
        PositionSelf();
        PointTowardsTarget();
        return this;
    }

    /// <inheritdoc />
    protected override void PositionSelf()
    {
        base.PositionSelf();

        var targetPosition = GetTargetPosition() + targetOffset;
        // Depth is zeroed on both points so the push direction lies only in the XY plane.
        targetPosition.z = 0;

        var selfTransformPosition = SelfTransform.position;

        selfTransformPosition.z = 0;

        var direction = (targetPosition - selfTransformPosition);
        direction.Normalize();
        
        // The push is added on top of the position set by base.PositionSelf; e.g. distance 0.5 and
        // curve value 1 move the pointer 0.5 units towards the target.
        SelfTransform.position = SelfTransform.position + direction * GetAnimationCurveValueByTime();
    }

    private void CalculateAnimationCurveDuration()
    {
        var maxTime = 0f;

        foreach (var keyFrame in movementAnimationCurve.keys)
        {
            if (keyFrame.time > maxTime)
            {
                maxTime = keyFrame.time;
            }
        }

        animationCurveDuration = maxTime;
    }

    private float GetAnimationCurveValueByTime()
    {
        // Time is divided by the duration, with zero replaced by a tiny value, then wrapped by the
        // curve length; e.g. duration 2, last key 1 and Time.time 3 give 1.5 % 1 = 0.5.
        return
            this.movementAnimationCurve.Evaluate((Time.time/(animationDuration == 0 ? 0.00001f : animationDuration))%(animationCurveDuration)) * animationMovementDistance;
    }

    private void OnDestroy()
    {
        ManagerBase<AtlasManager>.Instance.ReleaseAtlas(this);
    }
}
