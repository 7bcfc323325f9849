// Replaces NGUI (the Unity UI plug-in): UICamera (the event state), UIAnchor, UIFollowTarget and UIRoot.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public delegate void OnScreenResize();

    public static List<UICamera> list = new List<UICamera>();
    public static GameObject fallThrough;
    public static GameObject hoveredObject;
    public static OnScreenResize onScreenResize;

    static GameObject mSelected;
    static int mLastWidth;
    static int mLastHeight;

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    // The camera of the first UI camera: the one NGUI's events go through.
    public static Camera mainCamera
    {
        get { return list.Count > 0 ? list[0].cachedCamera : null; }
    }

    // Whether the pointer is over a UI object (set in hoveredObject) other than the fall-through object.
    public static bool isOverUI
    {
        get { return hoveredObject != null && hoveredObject != fallThrough; }
    }

    // The selected object; a change sends OnSelect(false) to the old one and OnSelect(true) to the new one.
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value)
            {
                return;
            }
            GameObject before = mSelected;
            mSelected = value;
            if (before != null)
            {
                before.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            }
            if (mSelected != null)
            {
                mSelected.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        mLastWidth = Screen.width;
        mLastHeight = Screen.height;
    }

    // The first UI camera notices a change of screen size and runs onScreenResize.
    void Update()
    {
        if (list.Count == 0 || list[0] != this)
        {
            return;
        }
        if (mLastWidth != Screen.width || mLastHeight != Screen.height)
        {
            mLastWidth = Screen.width;
            mLastHeight = Screen.height;
            if (onScreenResize != null)
            {
                onScreenResize();
            }
        }
    }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center
    }

    public Side side = Side.Center;
    public GameObject container;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;
    public bool runOnlyOnce = true;

    void Start()
    {
        Update();
    }

    // With a widget or panel as container, sits on the container's side (the screen is not modelled).
    void Update()
    {
        UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
        if (rect != null)
        {
            Vector3[] corners = rect.worldCorners;
            Vector3 min = corners[0];
            Vector3 max = corners[2];
            Vector2 f = SideFactor(side);
            float x = Mathf.Lerp(min.x, max.x, f.x + relativeOffset.x);
            float y = Mathf.Lerp(min.y, max.y, f.y + relativeOffset.y);
            Vector3 world = new Vector3(x, y, transform.position.z);
            Vector3 local = transform.parent != null ? transform.parent.InverseTransformPoint(world) : world;
            transform.localPosition = new Vector3(local.x + pixelOffset.x, local.y + pixelOffset.y, transform.localPosition.z);
        }
        if (runOnlyOnce)
        {
            enabled = false;
        }
    }

    static Vector2 SideFactor(Side side)
    {
        switch (side)
        {
            case Side.BottomLeft:
                return new Vector2(0f, 0f);
            case Side.Left:
                return new Vector2(0f, 0.5f);
            case Side.TopLeft:
                return new Vector2(0f, 1f);
            case Side.Top:
                return new Vector2(0.5f, 1f);
            case Side.TopRight:
                return new Vector2(1f, 1f);
            case Side.Right:
                return new Vector2(1f, 0.5f);
            case Side.BottomRight:
                return new Vector2(1f, 0f);
            case Side.Bottom:
                return new Vector2(0.5f, 0f);
            default:
                return new Vector2(0.5f, 0.5f);
        }
    }
}

// NGUI HUD Text's follower as the game extended it: keeps a UI object over a world object, shifted by followOffset in viewport units.
public class UIFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;
    public bool destroyWithTarget = true;
    public Vector2 followOffset = Vector2.zero;
    public bool lockInY = false;
    public Vector2 lockYOffset = Vector2.zero;

    public UIFollowTarget SetTarget(Transform newTarget)
    {
        target = newTarget;
        return this;
    }

    public UIFollowTarget SetFollowOffset(Vector2 offset)
    {
        followOffset = offset;
        return this;
    }

    public UIFollowTarget SetLockYOffset(Vector2 offset)
    {
        lockYOffset = offset;
        return this;
    }

    void Start()
    {
        if (target == null)
        {
            if (destroyWithTarget)
            {
                Destroy(gameObject);
            }
            else
            {
                enabled = false;
            }
            return;
        }
        repositionSelfToTarget();
    }

    void Update()
    {
        if (target != null)
        {
            repositionSelfToTarget();
        }
        else if (destroyWithTarget)
        {
            Destroy(gameObject);
        }
    }

    // Puts the object where the target shows on screen, plus the offset (lockYOffset instead for y when lockInY).
    public void repositionSelfToTarget()
    {
        if (target == null)
        {
            return;
        }
        if (gameCamera == null)
        {
            gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
        }
        if (uiCamera == null)
        {
            uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }
        if (gameCamera == null || uiCamera == null)
        {
            return;
        }
        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
        pos.x += followOffset.x;
        pos.y += lockInY ? lockYOffset.y : followOffset.y;
        transform.position = uiCamera.ViewportToWorldPoint(pos);
        Vector3 local = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.FloorToInt(local.x), Mathf.FloorToInt(local.y), 0f);
    }
}

// NGUI's UI root: the top of an interface hierarchy. Every enabled root is listed; nothing is scaled here, so a pixel
// on screen is one unit of the interface.
public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public float pixelSizeAdjustment
    {
        get { return 1f; }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }
}
