// Replaces NGUI (the Unity UI plug-in): UIScrollView, UIDragScrollView and SpringPanel, moving a clipped panel's content.
using UnityEngine;

/// <summary>
/// Unlike NGUI's UIScrollView, this stub handles no press, drag or scroll input, applies no
/// momentum and never raises onDragStarted. The content moves only through the calls below.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom
    }

    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring
    }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public OnDragNotification onDragStarted;

    protected UIPanel mPanel;
    protected Bounds mBounds;
    protected bool mCalculatedBounds = false;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
            }
            return mPanel;
        }
    }

    // The bounds of the content's widgets in the scroll view's space.
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    public void InvalidateBounds()
    {
        mCalculatedBounds = false;
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null)
        {
            sp.enabled = false;
        }
    }

    public bool RestrictWithinBounds(bool instant)
    {
        return RestrictWithinBounds(instant, true, true);
    }

    // Brings the content back inside the clipped area: at once, or by a spring.
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        if (panel == null)
        {
            return false;
        }
        Bounds b = bounds;
        Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal)
        {
            constraint.x = 0f;
        }
        if (!vertical)
        {
            constraint.y = 0f;
        }
        if (constraint.sqrMagnitude > 0.1f)
        {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring)
            {
                Vector3 pos = transform.localPosition + constraint;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                SpringPanel.Begin(mPanel.gameObject, pos, 8f);
            }
            else
            {
                MoveRelative(constraint);
            }
            return true;
        }
        return false;
    }

    // Puts the content at the start given by contentPivot (top-left by default).
    public void ResetPosition()
    {
        if (!NGUITools.GetActive(this))
        {
            return;
        }
        mCalculatedBounds = false;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    // Scrolls to a relative place: 0..1 across the content along each axis.
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (panel == null)
        {
            return;
        }
        DisableSpring();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y)
        {
            return;
        }
        Vector4 clip = mPanel.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= mPanel.clipSoftness.x;
            right += mPanel.clipSoftness.x;
            bottom -= mPanel.clipSoftness.y;
            top += mPanel.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (canMoveHorizontally)
            {
                pos.x += clip.x - ox;
            }
            if (canMoveVertically)
            {
                pos.y += clip.y - oy;
            }
            transform.localPosition = pos;
        }
        // No scrollbars are updated here. A call with updateScrollbars true only sets the clip
        // offset, whereas NGUI also moves the scroll view's scrollbars at this point.
        if (canMoveHorizontally)
        {
            clip.x = ox;
        }
        if (canMoveVertically)
        {
            clip.y = oy;
        }
        Vector4 cr = mPanel.baseClipRegion;
        mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
    }

    // Moves the content by an offset in the scroll view's space, keeping the clipped area where it was.
    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null)
        {
            Vector2 co = mPanel.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            mPanel.clipOffset = co;
        }
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }
}

/// <summary>
/// Unlike NGUI, this only finds its scroll view. Press, drag and scroll events on the object are
/// not passed on to it.
/// </summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnEnable()
    {
        if (scrollView == null)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIPanel mPanel;

    void Start()
    {
        mPanel = GetComponent<UIPanel>();
    }

    void Update()
    {
        AdvanceTowardsPosition();
    }

    // Moves the panel a frame's step toward the target, shifting its clip offset the other way; onFinished runs on arrival.
    protected virtual void AdvanceTowardsPosition()
    {
        bool trigger = false;
        Vector3 before = transform.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
        if ((target - after).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
            trigger = true;
        }
        transform.localPosition = after;
        if (mPanel == null)
        {
            mPanel = GetComponent<UIPanel>();
        }
        if (mPanel != null)
        {
            Vector3 offset = after - before;
            Vector2 cr = mPanel.clipOffset;
            cr.x -= offset.x;
            cr.y -= offset.y;
            mPanel.clipOffset = cr;
        }
        if (trigger && onFinished != null)
        {
            current = this;
            onFinished();
            current = null;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
