/*
 * Turns a target seen by one camera into a point in another camera's space, so the animated
 * pointer can aim across cameras. The target's world position is turned into viewport coordinates
 * with the target camera, then back into world space with the self camera.
 */
using UnityEngine;

public class PointTowardsDifferentCameraAnimated : PointTowardsUIAnimated  {

    [SerializeField]
    private Camera selfCamera;

    [SerializeField]
    private Camera targetCamera;

    [SerializeField]
    private bool useNearClippingPlaneOnSelfCamera = true;

    public PointTowardsDifferentCameraAnimated SetSelfCamera(Camera camera)
    {
        this.selfCamera = camera;
        return this;
    }

    public PointTowardsDifferentCameraAnimated SetTargetCamera(Camera camera)
    {
        this.targetCamera = camera;
        return this;
    }

    /// <inheritdoc />
    protected override Vector3 GetTargetPosition()
    {
        var targetViewportPoint = targetCamera.WorldToViewportPoint(target.position);
        var selfWorldPoint = selfCamera.ViewportToWorldPoint(targetViewportPoint);
        if (useNearClippingPlaneOnSelfCamera)
        {
            // The depth carried over from the target viewport is replaced by the self camera's z
            // plus twice its near clip distance.
            selfWorldPoint.z = selfCamera.transform.position.z + selfCamera.nearClipPlane * 2;
        }
        return selfWorldPoint;
    }
}
