using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The game's everyday helpers: finding the interface root and its anchors, parenting objects under the interface,
/// destroying what may already be gone, parsing enums, checking parameters and a few small calculations.
/// </summary>
public static class Util
{
    /// <summary>The interface root; with createIfMissing, one is made when the scene has none.</summary>
    public static UIRoot FindRoot(bool createIfMissing = false)
    {
        for (int i = 0; i < UIRoot.list.Count; i++)
        {
            if (UIRoot.list[i] != null)
            {
                return UIRoot.list[i];
            }
        }
        UIRoot root = Object.FindObjectOfType<UIRoot>();
        if (root == null && createIfMissing)
        {
            GameObject rootObject = new GameObject("UI Root");
            rootObject.layer = LayerMask.NameToLayer("NGUI");
            root = rootObject.AddComponent<UIRoot>();
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.transform.SetParent(rootObject.transform, false);
            cameraObject.layer = rootObject.layer;
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<UICamera>();
        }
        return root;
    }

    /// <summary>The anchor of that side under the interface root (made if the root has none).</summary>
    public static UIAnchor FindAnchor(UIAnchor.Side side)
    {
        UIRoot root = FindRoot(true);
        foreach (UIAnchor anchor in root.GetComponentsInChildren<UIAnchor>(true))
        {
            if (anchor.side == side)
            {
                return anchor;
            }
        }
        GameObject anchorObject = new GameObject("Anchor" + side);
        anchorObject.transform.SetParent(root.transform, false);
        anchorObject.layer = root.gameObject.layer;
        UIAnchor created = anchorObject.AddComponent<UIAnchor>();
        created.side = side;
        return created;
    }

    public static Camera GetNguiCamera()
    {
        UIRoot root = FindRoot();
        UICamera uiCamera = root != null ? root.GetComponentInChildren<UICamera>() : Object.FindObjectOfType<UICamera>();
        return uiCamera != null ? uiCamera.cachedCamera : null;
    }

    /// <summary>Where a point seen by one camera lies in the world of another (a 3D object's place on the interface).</summary>
    public static Vector3 ConvertCameraPosToAnother(Vector3 position, Camera fromCamera, Camera toCamera)
    {
        Vector3 viewportPoint = fromCamera.WorldToViewportPoint(position);
        Vector3 converted = toCamera.ViewportToWorldPoint(viewportPoint);
        converted.z = 0f;
        return converted;
    }

    public static void SetUiParent(GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform, false);
        child.ResetLocalTransform();
        child.SetLayerRecursive(parent.layer);
    }

    public static void SetUiParent(GameObject child, UIAnchor.Side side)
    {
        SetUiParent(child, FindAnchor(side).gameObject);
    }

    public static void SetGameObjectToUi(this GameObject target, GameObject placeholder)
    {
        target.transform.SetParent(placeholder.transform, false);
        target.transform.localPosition = Vector3.zero;
        target.transform.localRotation = Quaternion.identity;
        target.SetLayerRecursive(placeholder.layer);
    }

    public static void NguiEnableTouch(bool isEnabled)
    {
        foreach (UICamera uiCamera in Object.FindObjectsOfType<UICamera>())
        {
            uiCamera.enabled = isEnabled;
        }
    }

    /// <summary>
    /// Turns the touch colliders of the UI on or off: those under the given objects, or under every UI root when
    /// none are given. The colliders under the exceptions are left able to be touched.
    /// </summary>
    public static void ChangeNguiActiveState(bool isActive = true, GameObject[] targets = null, params GameObject[] exceptions)
    {
        IEnumerable<GameObject> roots = targets ?? Object.FindObjectsOfType<UIRoot>().Select(root => root.gameObject);
        foreach (GameObject root in roots.Where(root => root != null))
        {
            foreach (Collider collider in root.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = isActive;
            }
        }
        if (exceptions == null)
        {
            return;
        }
        foreach (GameObject exception in exceptions.Where(exception => exception != null))
        {
            foreach (Collider collider in exception.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = true;
            }
        }
    }

    public static void SafetyDestroy(GameObject target)
    {
        if (target != null)
        {
            Object.Destroy(target);
        }
    }

    public static void SafetyDestroy(Component target)
    {
        if (target != null)
        {
            Object.Destroy(target.gameObject);
        }
    }

    public static void SafetyDestroyImmediate(GameObject target)
    {
        if (target != null)
        {
            Object.DestroyImmediate(target);
        }
    }

    public static void SafetyDestroyImmediate(Component target)
    {
        if (target != null)
        {
            Object.DestroyImmediate(target.gameObject);
        }
    }

    public static void SafetyDestroyComponent(Component target)
    {
        if (target != null)
        {
            Object.Destroy(target);
        }
    }

    public static void SafetyDestroyComponentImmediate(Component target)
    {
        if (target != null)
        {
            Object.DestroyImmediate(target);
        }
    }

    public static T ParseEnum<T>(string value) where T : struct
    {
        return (T)Enum.Parse(typeof(T), value.Trim(), true);
    }

    public static string GetApplicationVersion()
    {
        return Application.version;
    }

    public static T SelectRandom<T>(IList<T> list)
    {
        return list.GetRandomElement();
    }

    /// <summary>False (and logged) when one of the parameters of className.methodName is missing.</summary>
    public static bool CheckMethodParameters(string className, string methodName, params object[] parameters)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            object parameter = parameters[i];
            if (parameter == null || (parameter is Object && (Object)parameter == null))
            {
                SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Parameter ", i, " is null"), LogPriority.High, className, methodName);
                return false;
            }
        }
        return true;
    }

    public static bool CheckListHasSameElement<T>(List<T> first, List<T> second)
    {
        if (first == null || second == null)
        {
            return false;
        }
        return first.Exists(second.Contains);
    }

    public static IEnumerator CallAfterNSeconds(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }

    /// <summary>A copy of the object and of everything it holds.</summary>
    public static object DeepCopy(object source)
    {
        if (source == null)
        {
            return null;
        }
        return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(source), source.GetType());
    }

    /// <summary>How far value has gone from start to end, as 0..1.</summary>
    public static float GetProgressFromCumulative(int start, int end, int value)
    {
        if (end == start)
        {
            return 1f;
        }
        return Mathf.Clamp01((float)(value - start) / (end - start));
    }

    public static string GetProgressStringFromCumulative(int start, int end, int value)
    {
        return FluxUtils.stringArrayToString(Mathf.Clamp(value - start, 0, end - start), "/", end - start);
    }

    /// <summary>Turns the object about its vertical axis to face the target.</summary>
    public static void RotateToTarget(GameObject rotated, Vector3 target)
    {
        Vector3 direction = target - rotated.transform.position;
        direction.y = 0f;
        if (direction.sqrMagnitude > 0f)
        {
            rotated.transform.rotation = Quaternion.LookRotation(direction);
        }
    }

    /// <summary>
    /// The world point on the edge (or corner) of the camera's view in the given direction, at the given distance in
    /// front of the camera.
    /// </summary>
    public static Vector3 GetCameraEdgePosition3D(DirectionType direction, Camera camera, float distance)
    {
        float x = 0.5f;
        float y = 0.5f;
        switch (direction)
        {
            case DirectionType.Up: y = 1f; break;
            case DirectionType.Down: y = 0f; break;
            case DirectionType.Left: x = 0f; break;
            case DirectionType.Right: x = 1f; break;
            case DirectionType.UpLeft: x = 0f; y = 1f; break;
            case DirectionType.UpRight: x = 1f; y = 1f; break;
            case DirectionType.DownLeft: x = 0f; y = 0f; break;
            case DirectionType.DownRight: x = 1f; y = 0f; break;
        }
        return camera.ViewportToWorldPoint(new Vector3(x, y, distance));
    }
}
