using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Camera scroll controller
/// </summary>
public class CameraScrollController : MonoBehaviour
{
    /// <summary>
    /// Defines the position of interest on screen
    /// </summary>
    public enum ScreenPosition
    {
        /// <summary>
        /// Screen anchor used by TweenToPosition. Only Center, Left and Right are handled there.
        /// </summary>
        None,

        Center,

        Left,

        Right,

        Up,

        Down,
    }

    private delegate void CameraPositionChangedEvent(Vector3 deltaPosition);

    /// <summary>
    /// Raised from ChangePosition. Subscribers are added and removed only through AddDelegate and
    /// RemoveDelegate.
    /// </summary>
    private event CameraPositionChangedEvent CameraPositionChanged;

    /// <summary>
    /// Camera deceleration speed when idle
    /// </summary>
    public float deceleration = 30;

    /// <summary>
    /// Background gameobject reference
    /// </summary>
    public GameObject background;

    /// <summary>
    /// Floor gameobject reference
    /// </summary>
    public GameObject floor;

    /// <summary>
    /// Scroll speed modifier
    /// </summary>
    public float slideSpeed = 90;

    private Transform toSlideTransform;

    /// <summary>
    /// This camera to slide
    /// </summary>
    [SerializeField]
    private Camera activeCamera;

    /// <summary>
    /// Amount of stretching to allow for the camera to go past the boundary
    /// </summary>
    [SerializeField]
    private float boundStretching;

    private bool isSliding;
    private bool isReady;

    private CameraDirection cameraDirection;
    /// <summary>
    /// World x extents of the background collider. RefreshBackgroundLimits must run again whenever
    /// the background is resized.
    /// </summary>
    private double bgLeftX;

    private double bgRightX;
    private float distFromCamera;

    /// <summary>
    /// Camera transform positions at which the left or right view edge lines up with the background
    /// edge.
    /// </summary>
    private Vector3 mostLeft;

    private Vector3 mostRight;

    private Vector3 cameraLeftPos = Vector3.zero;

    private Vector3 cameraRightPos = Vector3.zero;

    private Vector3 currentScreenPos = Vector3.zero;

    private Vector3 currentWorldPos = Vector3.zero;
    private Vector3 diffVector = Vector3.zero;

    private Vector3 lastScreenPos = Vector3.zero;

    private Vector3 lastWorldPos = Vector3.zero;

    /// <summary>
    /// List of touches done of the same phase
    /// </summary>
    private readonly List<float> positionList = new List<float>();

    /// <summary>
    /// Resets the speed of the slide to 0, when it reaches the wall. This has been made to avoid the 
    /// slide hitting the wall, reversing and then moving again
    /// </summary>
    private readonly bool resetSpeedOnWallLimit = true;

    /// <summary>
    /// We are using one updatevector to store one update object in memory
    /// instead of creating new objects every tick
    /// </summary>
    private Vector3 updateVector = Vector3.zero;

    /// <summary>
    /// Gets or sets the current scroll speed
    /// </summary>
    public float currentSpeed { get; private set; }

    /// <summary>
    /// Reads the collider bounds, so the background must already carry a Collider.
    /// </summary>
    public void RefreshBackgroundLimits()
    {
        bgLeftX = background.GetComponent<Collider>().bounds.min.x;
        bgRightX = background.GetComponent<Collider>().bounds.max.x;
    }

    /// <summary>
    /// Render camera position so that it fits both of its edge inside the room
    /// </summary>
    private IEnumerator AssignEdgePositions()
    {
        // Pushes the edge calculation back to the next frame. Update does nothing until isReady is
        // set at the end.
        yield return null;
        distFromCamera = activeCamera.transform.position.z - background.transform.position.z;
        if (floor != null)
        {
            // When a floor exists, the view edges are measured at the floor's near z instead of
            // the background's depth.
            distFromCamera = activeCamera.transform.position.z - floor.GetComponent<Collider>().bounds.min.z;
        }

        cameraLeftPos = Util.GetCameraEdgePosition3D(DirectionType.Left, activeCamera, distFromCamera);
        cameraRightPos = Util.GetCameraEdgePosition3D(DirectionType.Right, activeCamera, distFromCamera);

        // Calculate the furthest Camera position left
        mostLeft = ToSlideTransform.position
                   + new Vector3((float)bgLeftX - cameraLeftPos.x, 0, 0);

        // Calculate the furthest Camera position right
        mostRight = ToSlideTransform.position
                    + new Vector3((float)bgRightX - cameraRightPos.x, 0, 0);

        // Used as tell if this function is done.
        isReady = true;
    }

    /// <summary>
    /// Initialization function invoked when applicable
    /// </summary>
    private IEnumerator Start()
    {
        if (activeCamera == null)
        {
            activeCamera = gameObject.GetComponent<Camera>();
        }

        // Find the background
        while (background == null)
        {
            yield return new WaitForEndOfFrame();
            background = GameObject.FindGameObjectWithTag("Background");
        }

        // Wait until objects load
        BackgroundGenerator bgGenerator = background.GetComponent<BackgroundGenerator>();
        // A background without a BackgroundGenerator skips this wait.
        while (bgGenerator != null && !bgGenerator.IsInitialized())
        {
            yield return new WaitForEndOfFrame();
        }

        // From here on a Floor-tagged object is required, because its z is read just below.
        if (floor == null)
        {
            floor = GameObject.FindGameObjectWithTag("Floor");
        }

        // This depth makes ScreenToWorldPoint in SlideCamera project touches onto the floor plane.
        currentScreenPos.z = floor.transform.position.z - Camera.main.transform.position.z;
        lastScreenPos.z = floor.transform.position.z - Camera.main.transform.position.z;

        RefreshBackgroundLimits();
        StartCoroutine(AssignEdgePositions());
    }

    /// <summary>
    /// Update is called every frame when enabled
    /// </summary>
    private void Update()
    {
        // Only if the calculation in start is done (isReady)
        // Add speed to the position if there is any.
        if (isReady && !isSliding && currentSpeed != 0)
        {
            // Multiply the speed to the time passed,
            // decelerate after adjusting the new position,
            // and use the value next call.
            updateVector.x = -currentSpeed * slideSpeed * Time.deltaTime;
            // The direction is measured before moving, so this frame's step is compared with the
            // direction recorded on the previous frame.
            CameraDirection newAdjust = CheckBackgroundLimits();

            // updateVector holds the negated step, so the camera moves by currentSpeed *
            // slideSpeed * deltaTime. For example, 0.5 * 90 * 0.02 gives 0.9 units.
            ChangePosition(-updateVector);

            // Previous direction is not center, and current direction is not center
            if (cameraDirection != CameraDirection.Center
                && newAdjust != CameraDirection.Center)
            {
                // If the camera touches the wall, decelerate the speed (higher rate) so as
                // not to move the camera around the wall more than it needs to go furthest
                if (cameraDirection == CameraDirection.Left)
                {
                    // Five times the normal deceleration while still outside the limit. With 30
                    // and a 0.02 s frame, speed drops by 3 each frame.
                    currentSpeed -= Time.deltaTime * deceleration * 5;
                }
                else if (cameraDirection == CameraDirection.Right)
                {
                    currentSpeed += Time.deltaTime * deceleration * 5;
                }
            }

            // Previous is not center, but current direction is center
            else if (cameraDirection != CameraDirection.Center
                     && newAdjust == CameraDirection.Center)
            {
                currentSpeed = 0;
            }

            // Previous is center, and current direction is center, and the current speed is not 0
            else if (cameraDirection == CameraDirection.Center
                     && newAdjust == CameraDirection.Center && currentSpeed != 0)
            {
                // Decays toward zero and clamps at zero so the sign never flips. For example, 0.4
                // minus 30 * 0.02 would give -0.2, which is clamped to 0.
                if (currentSpeed < 0)
                {
                    currentSpeed += Time.deltaTime * deceleration;
                    if (currentSpeed > 0)
                    {
                        currentSpeed = 0;
                    }
                }
                else
                {
                    currentSpeed -= Time.deltaTime * deceleration;
                    if (currentSpeed < 0)
                    {
                        currentSpeed = 0;
                    }
                }
            }

            // If previous direction is center, and current direction is not center
            // e.g. it already hit the wall last time, so just reduce the speed naturally
            else if (cameraDirection == CameraDirection.Center
                     && newAdjust != CameraDirection.Center)
            {
                // On the first frame past a limit, speed is cut to 20% at once.
                currentSpeed = currentSpeed * 0.2f;
            }

            // Update the previous
            cameraDirection = newAdjust;
        }
    }

    public void AddDelegate(ICameraSubscriber subscriber)
    {
        if (subscriber != null)
        {
            CameraPositionChanged += subscriber.CameraPositionChanged;
        }
    }

    /// <summary>
    /// Only positions from index 1 onward count, so the sum collapses to the negated distance from
    /// the second entry to the last. For example, [100,110,130,160,200] gives -(200-110) * 0.02 =
    /// -1.8. Fewer than three entries give zero.
    /// </summary>
    public void CalculateCurrentSpeed()
    {
        currentSpeed = 0;
        if (positionList.Count >= 1)
        {
            for (int i = 1; i < positionList.Count - 1; i++)
            {
                currentSpeed -= positionList[i + 1] - positionList[i];
            }
        }

        currentSpeed *= 0.02f;
    }

    public void CenterCameraToObject(Vector3 targetPos)
    {
        ChangePosition(CameraTranslateVectorToCenterObject(targetPos));
    }

    /// <summary>
    /// Change the camera's position by the specific amount
    /// </summary>
    /// <param name="deltaPosition">How much to shift the camera</param>
    public bool ChangePosition(Vector3 deltaPosition)
    {
        // Moves first, then clamps only in the direction of travel. A stretched limit can be
        // overshot by boundStretching units.
        ToSlideTransform.position = ToSlideTransform.position + deltaPosition;

        // Make sure it doesn't leave the room;
        Vector3 newPosition = ToSlideTransform.position;
        if (deltaPosition.x < 0)
        {
            newPosition.x = Mathf.Max(newPosition.x, mostLeft.x - boundStretching);
        }
        else if (deltaPosition.x > 0)
        {
            newPosition.x = Mathf.Min(newPosition.x, mostRight.x + boundStretching);
        }

        ToSlideTransform.position = newPosition;

        // Subscribers receive the requested delta, not the movement left after clamping.
        if (CameraPositionChanged != null)
        {
            CameraPositionChanged(deltaPosition);
        }

        if ((deltaPosition.x < 0 && ToSlideTransform.position.x <= mostLeft.x - boundStretching)
            || (deltaPosition.x > 0 && ToSlideTransform.position.x >= mostRight.x + boundStretching))
        {
            // A small nonzero value rather than zero keeps Update's inertia branch running, so the
            // next frames still check the limits.
            if (resetSpeedOnWallLimit)
            {
                // Bound
                currentSpeed = 0.001f;
            }
        }

        // True at or beyond the unstretched limits. TweenToPositionLoop stops on this.
        return ToSlideTransform.position.x <= mostLeft.x
               || ToSlideTransform.position.x >= mostRight.x;
    }

    /// <summary>
    /// Check whether its centered or not
    /// </summary>
    /// <returns>Returns Center when the camera is inside the background limits</returns>
    public CameraDirection CheckBackgroundLimits()
    {
        CameraDirection direction = CameraDirection.Center;

        distFromCamera = activeCamera.transform.position.z - background.transform.position.z;
        if (floor != null)
        {
            distFromCamera = activeCamera.transform.position.z - floor.GetComponent<Collider>().bounds.min.z;
        }

        cameraLeftPos = Util.GetCameraEdgePosition3D(DirectionType.Left, activeCamera, distFromCamera);
        cameraRightPos = Util.GetCameraEdgePosition3D(DirectionType.Right, activeCamera, distFromCamera);

        // Right means the view already reaches past the left wall. The left check wins when the
        // view is wider than the room.
        if (bgLeftX >= cameraLeftPos.x)
        {
            direction = CameraDirection.Right;
        }
        else if (bgRightX <= cameraRightPos.x)
        {
            direction = CameraDirection.Left;
        }

        return direction;
    }

    public bool IsPositionOnCameraEdge(GameObject itemGO, Vector3 itemPosition, Touch currentTouch)
    {
        bool isOnCameraEdge = false;
        float directionAdjustValue = 0;

        // Move camera when the item is too close to the camera edge.
        distFromCamera = activeCamera.transform.position.z - itemGO.transform.position.z;

        cameraLeftPos = Util.GetCameraEdgePosition3D(DirectionType.Left, activeCamera, distFromCamera);
        // Reacts when the item lies within 1 unit inside a view edge and the room extends more
        // than 0.1 beyond that edge.
        if (itemPosition.x > cameraLeftPos.x
            && itemPosition.x < (cameraLeftPos.x + 1)
            && bgLeftX + 0.1f < cameraLeftPos.x)
        {
            // For example, an edge at x 0 and an item at 0.3 give -0.7. That is scaled by 0.05,
            // then by slideSpeed 90 in SlideCamera, so the camera moves -3.15.
            directionAdjustValue = -1 - (cameraLeftPos.x - itemPosition.x);
            isOnCameraEdge = true;
        }
        else
        {
            cameraRightPos = Util.GetCameraEdgePosition3D(DirectionType.Right, activeCamera, distFromCamera);
            if (itemPosition.x < cameraRightPos.x
                && itemPosition.x > (cameraRightPos.x - 1)
                && bgRightX - 0.1f > cameraRightPos.x)
            {
                directionAdjustValue = 1f - (cameraRightPos.x - itemPosition.x);
                isOnCameraEdge = true;
            }
        }

        if (isOnCameraEdge)
        {
            // Calculate difference by camera and distance
            directionAdjustValue *= 0.05f;
            if (Mathf.Abs(directionAdjustValue) >= Mathf.Epsilon)
            {
                SlideCamera(currentTouch, true, directionAdjustValue);
            }
        }

        return isOnCameraEdge;
    }

    public void RemoveDelegate(ICameraSubscriber subscriber)
    {
        if (subscriber != null)
        {
            CameraPositionChanged -= subscriber.CameraPositionChanged;
        }
    }

    /// <summary>
    /// Stop camera motion
    /// </summary>
    public void ResetCurrentSpeed()
    {
        currentSpeed = 0;
    }

    /// <summary>
    /// Moves the camera to the next touch position.
    ///
    /// This function is called every time the player moves one finger across the screen.
    /// </summary>
    public void SlideCamera(Touch touch, bool reverseSlide = false, float diff = 0)
    {
        // While set, Update applies no inertia. It is cleared only by a non-reverse call whose
        // touch has ended or been canceled.
        isSliding = true;

        if (reverseSlide)
        {
            diffVector.x = diff * slideSpeed;
            ChangePosition(diffVector);
        }
        else
        {
            if (positionList.Count > 0)
            {
                // The previous touch is read before trimming, so it is never the entry that gets
                // removed.
                lastScreenPos.x = positionList[positionList.Count - 1];
            }
            else
            {
                lastScreenPos.x = 0;
            }

            // Trimming happens before the add, so the history never holds more than five entries.
            if (positionList.Count >= 5)
            {
                positionList.RemoveAt(0);
            }

            currentScreenPos.x = touch.position.x;

            // Don't calculate diff for the first time, since the last screen has still not been initialized
            if (positionList.Count != 0)
            {
                currentWorldPos = Camera.main.ScreenToWorldPoint(currentScreenPos);
                lastWorldPos = Camera.main.ScreenToWorldPoint(lastScreenPos);

                float change = (currentWorldPos.x - lastWorldPos.x) * slideSpeed;
                // Negated so the camera moves opposite to the finger and the scene appears to
                // follow it.
                ChangePosition(-new Vector3(change, 0, 0));
            }

            positionList.Add(currentScreenPos.x);
            // Speed is taken from the history before any clear, so lifting the finger leaves
            // inertia for Update.
            CalculateCurrentSpeed();

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                isSliding = false;
                // Cleared so the next gesture's first touch is not compared with this one.
                positionList.Clear();
            }
        }
    }

    /// <summary>
    /// Tweens the camera to the target position
    /// </summary>
    /// <param name="targetPos"> The position where the camera should go </param>
    public void TweenToPosition(Vector3 targetPos, ScreenPosition tweenPosition = ScreenPosition.Center)
    {
        // Stops every coroutine on this component, including Start and AssignEdgePositions if they
        // are still pending.
        StopAllCoroutines();
        currentSpeed = 0;
        positionList.Clear();
        StartCoroutine(TweenToPositionLoop(targetPos, tweenPosition));
    }

    private Vector3 CameraPositionVectorToCenterObject(Vector3 targetPos)
    {
        return Camera.main.transform.position + CameraTranslateVectorToCenterObject(targetPos);
    }

    private Vector3 CameraPositionVectorToLeftAnchorObject(Vector3 targetPos)
    {
        return Camera.main.transform.position + CameraTranslateVectorToLeftAnchorObject(targetPos);
    }

    private Vector3 CameraPositionVectorToRightAnchorObject(Vector3 targetPos)
    {
        return Camera.main.transform.position + CameraTranslateVectorToRightAnchorObject(targetPos);
    }

    private Vector3 CameraTranslateVectorToCenterObject(Vector3 targetPos)
    {
        return CameraTranslateVectorToScreenPositionObject(targetPos, new Vector3(0.5f, 0.5f, 0f));
    }

    private Vector3 CameraTranslateVectorToLeftAnchorObject(Vector3 targetPos)
    {
        // Places the target at 40% of the viewport width; the right anchor uses 60%.
        return CameraTranslateVectorToScreenPositionObject(targetPos, new Vector3(0.4f, 0.5f, 0f));
    }

    private Vector3 CameraTranslateVectorToRightAnchorObject(Vector3 targetPos)
    {
        return CameraTranslateVectorToScreenPositionObject(targetPos, new Vector3(0.6f, 0.5f, 0f));
    }

    private Vector3 CameraTranslateVectorToScreenPositionObject(Vector3 targetPos, Vector3 screenPos)
    {
        // Projects the viewport point onto the horizontal plane at y 0 and keeps only the x
        // offset. A ray that misses the plane yields a zero move.
        Plane xzPlane = new Plane(Vector3.up, new Vector3(0, 0, 0));
        Vector3 screenPoint = new Vector3(screenPos.x, screenPos.y, 0);

        Ray ray = Camera.main.ViewportPointToRay(screenPoint);

        float enter;
        Vector3 translateVector = Vector3.zero;

        if (xzPlane.Raycast(ray, out enter))
        {
            Vector3 plotEnter = ray.GetPoint(enter);

            translateVector = targetPos - plotEnter;
            translateVector.y = 0;
            translateVector.z = 0;
        }

        return translateVector;
    }

    private IEnumerator TweenToPositionLoop(Vector3 targetPos, ScreenPosition tweenPosition)
    {
        Vector3 targetPosition = Vector3.zero;

        if (tweenPosition == ScreenPosition.Center)
        {
            targetPosition = CameraPositionVectorToCenterObject(targetPos);
        }
        else if (tweenPosition == ScreenPosition.Left)
        {
            targetPosition = CameraPositionVectorToLeftAnchorObject(targetPos);
        }
        else if (tweenPosition == ScreenPosition.Right)
        {
            targetPosition = CameraPositionVectorToRightAnchorObject(targetPos);
        }
        else
        {
            FluxCore.SingletonComponent<LogManager>.Instance.logError("Unsupported screen position", FluxCore.LogPriority.High, null, null, null);
        }

        while (Vector3.Distance(ToSlideTransform.position, targetPosition) > 0.1f)
        {
            // Each frame covers a tenth of the remaining gap; for example, 5 units gives 0.5, then
            // 0.45. The loop ends within 0.1 or at a room limit.
            if (ChangePosition((targetPosition - ToSlideTransform.position) / 10))
            {
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Lazily falls back to this object's own transform.
    /// </summary>
    private Transform ToSlideTransform
    {
        get
        {
            if (toSlideTransform == null)
            {
                toSlideTransform = transform;
            }

            return toSlideTransform;
        }
    }
}
