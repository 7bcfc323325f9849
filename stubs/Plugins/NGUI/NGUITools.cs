// Replaces NGUI (the Unity UI plug-in): NGUITools (children, destroying, components, layers, active state) and NGUIMath (pivots, widget bounds, springs).
using UnityEngine;

public static class NGUITools
{
    // A new empty child under the parent, at its origin, on the parent's layer.
    public static GameObject AddChild(this GameObject parent)
    {
        var go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A copy of the prefab under the parent, at its origin, on the parent's layer.
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // Takes the object out of its parent at once, so a grid or table laid out in the same frame no longer holds it, and destroys it.
    public static void Destroy(GameObject go)
    {
        if (go != null)
        {
            go.transform.parent = null;
        }
        // This stub always calls Object.Destroy, which removes the object at the end of the frame;
        // NGUI instead uses DestroyImmediate when the application is not playing.
        Object.Destroy(go);
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : go.GetComponentInParent<T>(true);
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        return trans == null ? null : trans.gameObject.GetComponentInParent<T>(true);
    }

    // The camera that sees the layer: a UI camera first, then the main camera, then any enabled camera.
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        foreach (UICamera uiCamera in UICamera.list)
        {
            Camera cam = uiCamera.cachedCamera;
            if (cam != null && (cam.cullingMask & layerMask) != 0)
            {
                return cam;
            }
        }
        Camera main = Camera.main;
        if (main != null && (main.cullingMask & layerMask) != 0)
        {
            return main;
        }
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
        {
            if (cam.enabled && (cam.cullingMask & layerMask) != 0)
            {
                return cam;
            }
        }
        return null;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i).gameObject, layer);
        }
    }

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    // Activates or deactivates the object; activating also activates its children when none of them is active (NGUI's compatibility mode).
    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null)
        {
            return;
        }
        if (state)
        {
            // After activating, NGUI also has the widgets under the object create their panels in
            // play mode; this stub only changes the active state.
            Activate(go.transform, compatibilityMode);
        }
        else
        {
            go.SetActive(false);
        }
    }

    static void Activate(Transform t, bool compatibilityMode)
    {
        t.gameObject.SetActive(true);
        if (!compatibilityMode)
        {
            return;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Activate(t.GetChild(i), true);
        }
    }
}

public static class NGUIMath
{
    // Where the pivot sits in the rectangle: (0, 0) bottom-left to (1, 1) top-right.
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        var v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
        {
            v.x = 0.5f;
        }
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
        {
            v.x = 1f;
        }
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
        {
            v.y = 0.5f;
        }
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
        {
            v.y = 1f;
        }
        return v;
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans)
    {
        return CalculateRelativeWidgetBounds(trans, trans, false);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
    {
        return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
    }

    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        return CalculateRelativeWidgetBounds(relativeTo, content, false);
    }

    // The bounds of the widgets under trans in world space (at trans's position when it has none).
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        Bounds local = CalculateRelativeWidgetBounds(trans, trans, false);
        Vector3 min = local.min;
        Vector3 max = local.max;
        // NGUI builds this box straight from the enabled widgets' world corners; here the eight
        // corners of the box in trans's space are transformed, so a rotated trans can give a
        // larger box than NGUI's.
        var b = new Bounds(trans.TransformPoint(min), Vector3.zero);
        for (int i = 1; i < 8; i++)
        {
            b.Encapsulate(trans.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
        }
        return b;
    }

    // The bounds of the widgets under content (a clipping panel counts by its clipped area), in relativeTo's space.
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, bool considerChildren = true)
    {
        if (content != null && relativeTo != null)
        {
            bool isSet = false;
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            CollectBounds(relativeTo, content, considerInactive, true, considerChildren, ref min, ref max, ref isSet);
            if (isSet)
            {
                var b = new Bounds(min, Vector3.zero);
                b.Encapsulate(max);
                return b;
            }
        }
        return new Bounds(Vector3.zero, Vector3.zero);
    }

    static void CollectBounds(Transform relativeTo, Transform content, bool considerInactive, bool isRoot, bool considerChildren, ref Vector3 min, ref Vector3 max, ref bool isSet)
    {
        if (content == null || (!considerInactive && !content.gameObject.activeInHierarchy))
        {
            return;
        }
        UIPanel p = isRoot ? null : content.GetComponent<UIPanel>();
        if (p != null && !p.enabled)
        {
            return;
        }
        if (p != null && p.clipping != UIDrawCall.Clipping.None)
        {
            Encapsulate(relativeTo, p.worldCorners, ref min, ref max, ref isSet);
            return;
        }
        UIWidget w = content.GetComponent<UIWidget>();
        if (w != null && w.enabled)
        {
            Encapsulate(relativeTo, w.worldCorners, ref min, ref max, ref isSet);
        }
        if (!considerChildren)
        {
            return;
        }
        for (int i = 0; i < content.childCount; i++)
        {
            CollectBounds(relativeTo, content.GetChild(i), considerInactive, false, true, ref min, ref max, ref isSet);
        }
    }

    static void Encapsulate(Transform relativeTo, Vector3[] corners, ref Vector3 min, ref Vector3 max, ref bool isSet)
    {
        foreach (Vector3 corner in corners)
        {
            Vector3 v = relativeTo.InverseTransformPoint(corner);
            isSet = true;
            min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
            max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
        }
    }

    // The offset that brings the rectangle (minRect, maxRect) inside the area (minArea, maxArea).
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        var offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x;
        float contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x;
        float areaY = maxArea.y - minArea.y;
        if (contentX > areaX)
        {
            float diff = contentX - areaX;
            minArea.x -= diff;
            maxArea.x += diff;
        }
        if (contentY > areaY)
        {
            float diff = contentY - areaY;
            minArea.y -= diff;
            maxArea.y += diff;
        }
        if (minRect.x < minArea.x)
        {
            offset.x += minArea.x - minRect.x;
        }
        if (maxRect.x > maxArea.x)
        {
            offset.x -= maxRect.x - maxArea.x;
        }
        if (minRect.y < minArea.y)
        {
            offset.y += minArea.y - minRect.y;
        }
        if (maxRect.y > maxArea.y)
        {
            offset.y -= maxRect.y - maxArea.y;
        }
        return offset;
    }

    // Moves the target's widgets inside the panel's clipped area.
    public static void ConstrainWithinPanel(UIPanel panel, Transform target)
    {
        Bounds b = CalculateRelativeWidgetBounds(panel.transform, target);
        Vector3 offset = panel.CalculateConstrainOffset(b.min, b.max);
        if (offset.sqrMagnitude > 0f)
        {
            target.localPosition += target.parent == null ? offset : target.parent.InverseTransformDirection(panel.transform.TransformDirection(offset));
        }
    }

    // The fraction of the way a spring of this strength covers in the given time.
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f)
        {
            deltaTime = 1f;
        }
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        deltaTime = 0.001f * strength;
        float cumulative = 0f;
        for (int i = 0; i < ms; ++i)
        {
            cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
        }
        return cumulative;
    }

    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
    }
}
