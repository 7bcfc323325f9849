using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Extension methods the game uses everywhere: creating interface objects from prefabs, moving transforms along one
/// axis, running something after some seconds or frames, picking from lists and reading strings.
/// </summary>
public static class Extensions
{
    public static void ForEach<T>(this T[] array, Action<T> action)
    {
        Array.ForEach(array, action);
    }

    public static GameObject AddChild(this GameObject parent, string prefabPath)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabPath);
        GameObject child = prefab != null ? NGUITools.AddChild(parent, prefab) : NGUITools.AddChild(parent);
        if (prefab == null)
        {
            child.name = prefabPath.Substring(prefabPath.LastIndexOf('/') + 1);
        }
        return child;
    }

    public static GameObject AddChild(this Transform parent, string prefabPath)
    {
        return AddChild(parent.gameObject, prefabPath);
    }

    public static GameObject AddChild(UIAnchor.Side side, string prefabPath)
    {
        return AddChild(Util.FindAnchor(side).gameObject, prefabPath);
    }

    public static GameObject AddChild(UIAnchor.Side side, GameObject prefab)
    {
        return NGUITools.AddChild(Util.FindAnchor(side).gameObject, prefab);
    }

    /// <summary>
    /// Turns the screen to the orientation, and runs onChanged once the interface has been laid out for it (at once
    /// when the screen is already so).
    /// </summary>
    public static void ChangeOrientation(this UIRoot root, ScreenOrientation orientation, Action onChanged)
    {
        if (Screen.orientation == orientation)
        {
            if (onChanged != null)
            {
                onChanged();
            }
            return;
        }
        Screen.orientation = orientation;
        root.StartCoroutine(CallAfterOrientationChange(onChanged));
    }

    private static IEnumerator CallAfterOrientationChange(Action onChanged)
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForEndOfFrame();
        if (onChanged != null)
        {
            onChanged();
        }
    }

    public static bool IsUiObject(this GameObject target)
    {
        return target.GetComponentInParent<UIRoot>() != null || target.GetComponent<UIRect>() != null;
    }

    public static void ResetLocalTransform(this GameObject target)
    {
        target.transform.localPosition = Vector3.zero;
        target.transform.localRotation = Quaternion.identity;
        target.transform.localScale = Vector3.one;
    }

    public static void SetLayerRecursive(this GameObject target, int layer)
    {
        target.layer = layer;
        foreach (Transform child in target.transform)
        {
            child.gameObject.SetLayerRecursive(layer);
        }
    }

    public static PlayMakerFSM GetPlayMakerFsm(this GameObject target, string fsmName = null)
    {
        foreach (PlayMakerFSM fsm in target.GetComponents<PlayMakerFSM>())
        {
            if (fsmName == null || fsm.FsmName == fsmName)
            {
                return fsm;
            }
        }
        return null;
    }

    public static void SetPositionX(this Transform target, float x)
    {
        Vector3 position = target.position;
        position.x = x;
        target.position = position;
    }

    public static void SetPositionY(this Transform target, float y)
    {
        Vector3 position = target.position;
        position.y = y;
        target.position = position;
    }

    public static void SetPositionZ(this Transform target, float z)
    {
        Vector3 position = target.position;
        position.z = z;
        target.position = position;
    }

    public static void SetLocalPositionX(this Transform target, float x)
    {
        Vector3 position = target.localPosition;
        position.x = x;
        target.localPosition = position;
    }

    public static void SetLocalPositionY(this Transform target, float y)
    {
        Vector3 position = target.localPosition;
        position.y = y;
        target.localPosition = position;
    }

    public static void SetLocalScaleX(this Transform target, float x)
    {
        Vector3 scale = target.localScale;
        scale.x = x;
        target.localScale = scale;
    }

    public static void DestroyAllChildren(this Transform target, bool immediate = true)
    {
        for (int i = target.childCount - 1; i >= 0; i--)
        {
            GameObject child = target.GetChild(i).gameObject;
            if (immediate)
            {
                UnityEngine.Object.DestroyImmediate(child);
            }
            else
            {
                child.transform.SetParent(null);
                UnityEngine.Object.Destroy(child);
            }
        }
    }

    public static Coroutine CallAfterNSecond(this MonoBehaviour behaviour, float seconds, Action callback)
    {
        return behaviour.StartCoroutine(Util.CallAfterNSeconds(seconds, callback));
    }

    public static Coroutine CallAfterNFrame(this MonoBehaviour behaviour, int frameCount, Action callback)
    {
        return behaviour.StartCoroutine(CallAfterFrames(frameCount, callback));
    }

    /// <summary>Runs the callback on the first frame the condition holds.</summary>
    public static Coroutine WaitUntilWithCallback(this MonoBehaviour behaviour, Func<bool> condition, Action callback)
    {
        return behaviour.StartCoroutine(CallWhen(condition, callback));
    }

    private static IEnumerator CallWhen(Func<bool> condition, Action callback)
    {
        yield return new WaitUntil(condition);
        callback();
    }

    private static IEnumerator CallAfterFrames(int frameCount, Action callback)
    {
        yield return new WaitForFrame(frameCount);
        callback();
    }

    public static T GetRandomElement<T>(this IList<T> list)
    {
        if (list == null || list.Count == 0)
        {
            return default(T);
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static void AddIfNotExists<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        if (!dictionary.ContainsKey(key))
        {
            dictionary.Add(key, value);
        }
    }

    public static T ToEnum<T>(this string value, T defaultValue) where T : struct
    {
        T result;
        if (!string.IsNullOrEmpty(value) && Enum.TryParse(value.Trim(), true, out result) && Enum.IsDefined(typeof(T), result))
        {
            return result;
        }
        return defaultValue;
    }

    /// <summary>The string without any white space in it.</summary>
    public static string TrimEmptySpaces(this string value)
    {
        if (value == null)
        {
            return null;
        }
        StringBuilder builder = new StringBuilder(value.Length);
        foreach (char c in value)
        {
            if (!char.IsWhiteSpace(c))
            {
                builder.Append(c);
            }
        }
        return builder.ToString();
    }

    /// <summary>The number with its sign: "+5", "-5", "0".</summary>
    public static string ToSignedString(this int value)
    {
        return value > 0 ? "+" + value : value.ToString();
    }

    public static UITweener[] FilterByGroup(this UITweener[] tweeners, int tweenGroup)
    {
        return Array.FindAll(tweeners, tweener => tweener.tweenGroup == tweenGroup);
    }

    public static void PlayForward(this UITweener[] tweeners)
    {
        foreach (UITweener tweener in tweeners)
        {
            tweener.PlayForward();
        }
    }

    public static void Stop(this UITweener[] tweeners)
    {
        foreach (UITweener tweener in tweeners)
        {
            tweener.enabled = false;
        }
    }

    public static void EnableButton(this UIButton button, bool isEnabled)
    {
        button.isEnabled = isEnabled;
    }

    /// <summary>Runs the button's click handlers as a click would, whether or not it can be clicked now.</summary>
    public static void ForceOnClick(this UIButton button)
    {
        UIButton previous = UIButton.current;
        UIButton.current = button;
        try
        {
            EventDelegate.Execute(button.onClick);
        }
        finally
        {
            UIButton.current = previous;
        }
    }

    public static TransformData CloneTransform(this Transform target)
    {
        return new TransformData
        {
            parent = target.parent,
            position = target.position,
            rotation = target.rotation,
            localScale = target.localScale
        };
    }

    public static void SetTransformData(this Transform target, TransformData data)
    {
        target.SetParent(data.parent);
        target.position = data.position;
        target.rotation = data.rotation;
        target.localScale = data.localScale;
    }

    /// <summary>Puts the panel at the given depth, and the panels under it with it, keeping their order.</summary>
    public static void SetPanelDepth(this UIPanel panel, int depth)
    {
        int change = depth - panel.depth;
        foreach (UIPanel childPanel in panel.GetComponentsInChildren<UIPanel>(true))
        {
            childPanel.depth += change;
        }
    }

    /// <summary>Turns on or off every component of the given kind (renderers, colliders, behaviours) on the object.</summary>
    public static void ActivateComponent(this GameObject target, Type componentType, bool activate)
    {
        foreach (Component component in target.GetComponents(componentType))
        {
            if (component is Behaviour)
            {
                ((Behaviour)component).enabled = activate;
            }
            else if (component is Renderer)
            {
                ((Renderer)component).enabled = activate;
            }
            else if (component is Collider)
            {
                ((Collider)component).enabled = activate;
            }
        }
    }

    /// <summary>
    /// Copies onto the component the public settings its own type declares (for a SkinnedMeshRenderer: its mesh,
    /// bones and off-screen update) from another component of the same type.
    /// </summary>
    public static T GetCopyOf<T>(this T target, T source) where T : Component
    {
        Type type = target.GetType();
        if (source == null || type != source.GetType())
        {
            return null;
        }

        const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        foreach (PropertyInfo property in type.GetProperties(flags))
        {
            if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
                property.SetValue(target, property.GetValue(source, null), null);
            }
        }
        foreach (FieldInfo field in type.GetFields(flags))
        {
            field.SetValue(target, field.GetValue(source));
        }
        return target;
    }

    /// <summary>The wardrobe item as its concrete kind (BodyPart, Dress, CustomizableItemSet), or null if it is another kind.</summary>
    public static T ConvertItem<T>(this CustomizableItem item) where T : CustomizableItem
    {
        return item as T;
    }

    /// <summary>The vector with each component made positive (a direction folded into the first quadrant).</summary>
    public static Vector3 Absolute(this Vector3 value)
    {
        return new Vector3(Mathf.Abs(value.x), Mathf.Abs(value.y), Mathf.Abs(value.z));
    }

    /// <summary>
    /// Gets a pooled object ready to be used again: with recycle (the default) it goes back to the pool, deactivated,
    /// after its IPoolable components let go of what they hold; without, only the components let go.
    /// </summary>
    public static void PrepareForPool(this GameObject target, bool recycle = true)
    {
        if (target == null)
        {
            return;
        }
        if (recycle)
        {
            ObjectPool.Recycle(target);
            return;
        }
        foreach (IPoolable poolable in target.GetComponentsInChildren<IPoolable>(true))
        {
            poolable.PrepareForPool();
        }
    }

    /// <summary>The pooled object of the component (an item button, a reward) made ready as PrepareForPool on its game object.</summary>
    public static void PrepareForPool(this Component target, bool recycle)
    {
        if (target != null)
        {
            target.gameObject.PrepareForPool(recycle);
        }
    }

    /// <summary>Lays out again every grid and table under the object (after items were added or removed).</summary>
    public static void RepositionChildGrids(this GameObject target)
    {
        foreach (UIGrid grid in target.GetComponentsInChildren<UIGrid>(true))
        {
            grid.Reposition();
        }
        foreach (UITable table in target.GetComponentsInChildren<UITable>(true))
        {
            table.Reposition();
        }
    }

    /// <summary>The world-space bounds of the widgets under the transform.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(this Transform target)
    {
        return NGUIMath.CalculateAbsoluteWidgetBounds(target);
    }

    /// <summary>
    /// Whether at least the given part (0..1) of the other collider's front face (x and y; depth is not looked at)
    /// lies inside this collider: a decoration held over a slot.
    /// </summary>
    public static bool ContainsBoxCollider(this BoxCollider container, BoxCollider other, float ratio)
    {
        if (container == null || other == null)
        {
            return false;
        }
        Bounds outer = container.bounds;
        Bounds inner = other.bounds;
        return InsidePart(outer.min.x, outer.max.x, inner.min.x, inner.max.x) * InsidePart(outer.min.y, outer.max.y, inner.min.y, inner.max.y) >= ratio;
    }

    private static float InsidePart(float outerMin, float outerMax, float innerMin, float innerMax)
    {
        float length = innerMax - innerMin;
        if (length <= 0f)
        {
            return innerMin >= outerMin && innerMin <= outerMax ? 1f : 0f;
        }
        return Mathf.Max(0f, Mathf.Min(outerMax, innerMax) - Mathf.Max(outerMin, innerMin)) / length;
    }

    /// <summary>Whether the two vectors are the same, up to float rounding.</summary>
    public static bool IsEqual(this Vector3 value, Vector3 other)
    {
        return Mathf.Approximately(value.x, other.x) && Mathf.Approximately(value.y, other.y) && Mathf.Approximately(value.z, other.z);
    }

    /// <summary>The values of the filters (room names, categories), in order.</summary>
    public static List<string> GetValues(this List<Filter> filters)
    {
        return filters.Select(filter => filter.Value).ToList();
    }

    /// <summary>Plays the particle system (and those under it) again from its start.</summary>
    public static void RestartParticle(this ParticleSystem particle)
    {
        particle.Stop(true);
        particle.Clear(true);
        particle.Play(true);
    }
}
