using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.xml;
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
        // UIRoot.list can still hold destroyed roots, which compare equal to null, so the first
        // live one wins. The scene search below is only the fallback.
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
            // The new root gets a child camera with a UICamera so its widgets are drawn and can be
            // touched. It needs a layer named NGUI; NameToLayer gives -1 without one, and -1 is
            // not a valid layer.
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
        // Inactive anchors count too, and the first one on that side wins.
        foreach (UIAnchor anchor in root.GetComponentsInChildren<UIAnchor>(true))
        {
            if (anchor.side == side)
            {
                return anchor;
            }
        }
        // A missing anchor is named after its side, as "AnchorCenter" for Center.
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
        // Without a root, any UICamera in the scene is used. The result is null when there is
        // none.
        UICamera uiCamera = root != null ? root.GetComponentInChildren<UICamera>() : Object.FindObjectOfType<UICamera>();
        return uiCamera != null ? uiCamera.cachedCamera : null;
    }

    /// <summary>Where a point seen by one camera lies in the world of another (a 3D object's place on the interface).</summary>
    public static Vector3 ConvertCameraPosToAnother(Vector3 position, Camera fromCamera, Camera toCamera)
    {
        // Viewport coordinates run 0..1 for both cameras, so the point keeps its place on screen.
        // Its depth from fromCamera is reused in front of toCamera, then flattened to the
        // interface plane.
        Vector3 viewportPoint = fromCamera.WorldToViewportPoint(position);
        Vector3 converted = toCamera.ViewportToWorldPoint(viewportPoint);
        converted.z = 0f;
        return converted;
    }

    public static void SetUiParent(this GameObject child, GameObject parent)
    {
        // With worldPositionStays false, the local values are kept. The layer change lets the
        // parent's camera draw the child.
        child.transform.SetParent(parent.transform, false);
        child.ResetLocalTransform();
        child.SetLayerRecursive(parent.layer);
    }

    public static void SetUiParent(GameObject child, UIAnchor.Side side = UIAnchor.Side.Center)
    {
        SetUiParent(child, FindAnchor(side).gameObject);
    }

    /// <summary>Puts a 3D object (the character) in the interface, at the place of the placeholder widget, on its layer.</summary>
    public static void SetGameObjectToUi(this GameObject target, UIWidget placeholder)
    {
        // Position and rotation are zeroed, but the local scale is left as it is.
        target.transform.SetParent(placeholder.transform, false);
        target.transform.localPosition = Vector3.zero;
        target.transform.localRotation = Quaternion.identity;
        target.SetLayerRecursive(placeholder.gameObject.layer);
    }

    public static void NguiEnableTouch(bool isEnabled)
    {
        // FindObjectsOfType finds only active objects, so a UICamera switched on later keeps its
        // own state.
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
        // With no targets, every active UI root is used. Inactive colliders under them change too.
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
        // The exceptions run after the blanket change so they always end up enabled. A params
        // array is empty, not null, unless null is passed explicitly.
        foreach (GameObject exception in exceptions.Where(exception => exception != null))
        {
            foreach (Collider collider in exception.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = true;
            }
        }
    }

    /// <summary>
    /// The null check also catches objects already destroyed. Destroy takes effect at the end of
    /// the frame.
    /// </summary>
    public static void SafetyDestroy(GameObject target)
    {
        if (target != null)
        {
            Object.Destroy(target);
        }
    }

    /// <summary>
    /// Destroys the whole object the component sits on, not only the component.
    /// </summary>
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

    /// <summary>
    /// Only the component goes; its object stays.
    /// </summary>
    public static void SafetyDestroyComponent(this Component target)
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
        // The match is trimmed and ignores case, so " energy " parses to Energy. A numeric string
        // also parses. An unknown name or null throws.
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
            // The second test catches Unity objects that are destroyed but not null in C#. The
            // index in the message counts from 0, and the check stops at the first missing
            // parameter.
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
        // True when any element of first is also in second. Empty lists give false.
        return first.Exists(second.Contains);
    }

    public static IEnumerator CallAfterNSeconds(float seconds, Action callback)
    {
        // WaitForSeconds follows scaled time. The callback runs only if the owner of the coroutine
        // stays active that long.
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
        // A Json.NET round trip: only what it serialises is copied, and the copy has the runtime
        // type. A reference loop makes it throw under the default settings.
        return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(source), source.GetType());
    }

    /// <summary>How far value has gone from start to end, as 0..1.</summary>
    public static float GetProgressFromCumulative(int start, int end, int value)
    {
        // An empty range counts as complete, which also avoids dividing by zero.
        if (end == start)
        {
            return 1f;
        }
        // For start 100, end 300 and value 150 this gives 0.25. A value below start gives 0, and
        // one past end gives 1.
        return Mathf.Clamp01((float)(value - start) / (end - start));
    }

    public static string GetProgressStringFromCumulative(int start, int end, int value)
    {
        // For start 100, end 300 and value 150 this gives "50/200". Past the end it shows
        // "200/200".
        return FluxUtils.stringArrayToString(Mathf.Clamp(value - start, 0, end - start), "/", end - start);
    }

    /// <summary>Turns the object about its vertical axis to face the target.</summary>
    public static void RotateToTarget(GameObject rotated, Vector3 target)
    {
        Vector3 direction = target - rotated.transform.position;
        // The height difference is dropped, so the object only turns about its vertical axis. A
        // target straight above or below leaves the rotation unchanged.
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
        // Viewport x and y run 0..1, so 0.5 is the middle; Center and any unlisted direction stay
        // there. The z is a distance in world units from the camera.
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

    /// <summary>The point on the edge (or corner) of the interface camera's view in the given direction, on the interface plane.</summary>
    public static Vector3 GetCameraEdgePosition(DirectionType direction, Camera camera)
    {
        // Placed at the near clip plane, then flattened to z 0 for the interface.
        Vector3 edge = GetCameraEdgePosition3D(direction, camera, camera.nearClipPlane);
        edge.z = 0f;
        return edge;
    }

    /// <summary>
    /// Whether the pointer (the first touch, or the mouse) has been dragged out of the interface object on the given
    /// side (both sides for a corner; still over it for Center).
    /// </summary>
    public static bool CheckDragOutDirection(GameObject target, DirectionType direction)
    {
        Camera uiCamera = NGUITools.FindCameraForLayer(target.layer);
        if (uiCamera == null)
        {
            return false;
        }
        // A touch takes precedence over the mouse. Both are in screen pixels.
        Vector3 pointer = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(target.transform);
        Vector3 min = uiCamera.WorldToScreenPoint(bounds.min);
        Vector3 max = uiCamera.WorldToScreenPoint(bounds.max);
        // Min and Max accept the projected corners in either order.
        bool left = pointer.x < Mathf.Min(min.x, max.x);
        bool right = pointer.x > Mathf.Max(min.x, max.x);
        bool down = pointer.y < Mathf.Min(min.y, max.y);
        bool up = pointer.y > Mathf.Max(min.y, max.y);
        switch (direction)
        {
            case DirectionType.Up: return up;
            case DirectionType.Down: return down;
            case DirectionType.Left: return left;
            case DirectionType.Right: return right;
            case DirectionType.UpLeft: return up && left;
            case DirectionType.UpRight: return up && right;
            case DirectionType.DownLeft: return down && left;
            case DirectionType.DownRight: return down && right;
            // Center, or any unlisted direction, is true only while the pointer is within the
            // bounds.
            default: return !(up || down || left || right);
        }
    }

    /// <summary>
    /// The wall (WallPaper, the object tagged Background) or the floor (FloorTile, tagged Floor) of the room on the
    /// scene.
    /// </summary>
    public static BackgroundGenerator FindBackgroundGenerator(TiledItemType type)
    {
        // Every type other than FloorTile uses the Background tag. Only active tagged objects are
        // found.
        string tag = type == TiledItemType.FloorTile ? "Floor" : "Background";
        foreach (GameObject tagged in GameObject.FindGameObjectsWithTag(tag))
        {
            BackgroundGenerator generator = tagged.GetComponent<BackgroundGenerator>();
            if (generator != null)
            {
                return generator;
            }
        }
        SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("No background generator for ", type), LogPriority.High, "Util", "FindBackgroundGenerator");
        return null;
    }

    /// <summary>The icon of a need (by its name, or "All" for every need) in the main interface atlas.</summary>
    public static SpritePath GetNeedSprite(string needName)
    {
        // "All" gives the sprite Needs/NeedIcon_All of the atlas MainUI.
        return new SpritePath("MainUI", "Needs/NeedIcon_" + needName);
    }

    public static SpritePath GetNeedSprite(int needId)
    {
        ActiveNeed activeNeed = ManagerBase<NeedManager>.Instance.GetNeedDetails(needId);
        if (activeNeed == null)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("No need with id ", needId), LogPriority.High, "Util", "GetNeedSprite");
            // An unknown id falls back to the All icon, so the caller still gets a sprite.
            return GetNeedSprite("All");
        }
        return GetNeedSprite(activeNeed.Need.Name);
    }

    /// <summary>
    /// Makes the slots of a model touchable: every child of its descendant named slotsName gets a box collider around
    /// its mesh. False when the model has no such slots.
    /// </summary>
    public static bool AddColidersToSlots(GameObject model, string slotsName)
    {
        // The search includes inactive objects and the model itself, and takes the first exact
        // name match.
        Transform slots = model.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == slotsName);
        if (slots == null || slots.childCount == 0)
        {
            return false;
        }
        // Only direct children become slots. A slot without a MeshFilter gets a box of default
        // size.
        foreach (Transform slot in slots)
        {
            MeshFilter filter = slot.GetComponent<MeshFilter>();
            FitBoxCollider(slot.gameObject, filter != null ? filter.sharedMesh : null);
        }
        return true;
    }

    /// <summary>
    /// Makes the models under root touchable: each MeshFilter or SkinnedMeshRenderer gets a box collider around its
    /// mesh. False when there is no such model under root.
    /// </summary>
    public static bool PutCollidersOnModels<T>(Transform root) where T : Component
    {
        bool found = false;
        foreach (T model in root.GetComponentsInChildren<T>(true))
        {
            MeshFilter filter = model as MeshFilter;
            SkinnedMeshRenderer skinned = model as SkinnedMeshRenderer;
            // T chooses which kind of component is searched. Other kinds of component have no mesh
            // here and are skipped.
            Mesh mesh = filter != null ? filter.sharedMesh : skinned != null ? skinned.sharedMesh : null;
            if (mesh != null)
            {
                FitBoxCollider(model.gameObject, mesh);
                found = true;
            }
        }
        return found;
    }

    private static void FitBoxCollider(GameObject target, Mesh mesh)
    {
        // An existing box is reused, so repeated calls don't stack colliders.
        BoxCollider collider = target.GetComponent<BoxCollider>();
        if (collider == null)
        {
            collider = target.AddComponent<BoxCollider>();
        }
        if (mesh != null)
        {
            collider.center = mesh.bounds.center;
            collider.size = mesh.bounds.size;
        }
    }

    /// <summary>
    /// Clips the mask panel to the focused object: only the part of the mask over the object is drawn. An interface
    /// object counts by its widgets, an object of the scene by its renderers as the main camera shows them.
    /// </summary>
    public static void SetClippingMask(UIPanel mask, GameObject focus)
    {
        Bounds area;
        Renderer[] renderers = focus.GetComponentsInChildren<Renderer>();
        // The scene path is taken only when the focus has no widget, has renderers, and there is a
        // main camera.
        if (focus.GetComponentInChildren<UIWidget>() == null && renderers.Length > 0 && Camera.main != null)
        {
            Camera uiCamera = NGUITools.FindCameraForLayer(mask.gameObject.layer);
            // Starts from a real renderer box, since an empty Bounds would also take in the
            // origin.
            Bounds world = renderers[0].bounds;
            foreach (Renderer renderer in renderers)
            {
                world.Encapsulate(renderer.bounds);
            }
            area = new Bounds(mask.transform.InverseTransformPoint(ConvertCameraPosToAnother(world.min, Camera.main, uiCamera)), Vector3.zero);
            // The corners other than min are counted by bits: bit 0 picks x, bit 1 y, bit 2 z. For
            // example, 5 means max x, min y, max z.
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? world.min.x : world.max.x, (i & 2) == 0 ? world.min.y : world.max.y, (i & 4) == 0 ? world.min.z : world.max.z);
                area.Encapsulate(mask.transform.InverseTransformPoint(ConvertCameraPosToAnother(corner, Camera.main, uiCamera)));
            }
        }
        else
        {
            // These bounds are relative to the mask, so they are already in its local space.
            area = NGUIMath.CalculateRelativeWidgetBounds(mask.transform, focus.transform);
        }
        mask.clipping = UIDrawCall.Clipping.SoftClip;
        // baseClipRegion is the centre x and y, then the width and height, in panel space.
        mask.baseClipRegion = new Vector4(area.center.x, area.center.y, area.size.x, area.size.y);
    }

    /// <summary>The experience a bought wardrobe item gives: its price in style points times DressExperienceRewardCoefficient.</summary>
    public static int ConvertToExperience(CustomizableItem item)
    {
        int convertedPrice = ManagerBase<InventoryManager>.Instance.ConvertCurrency(item.ItemInfo.Price, CurrencyTypes.OutFit).Amount;
        // A price converting to 199 style points with a coefficient of 0.5 gives 99.5, and the
        // cast truncates that to 99.
        return (int)(convertedPrice * ManagerBase<GameManager>.Instance.GetGameSettingFloat("DressExperienceRewardCoefficient"));
    }

    /// <summary>The store version codes of the build (Resources/ApplicationVersionInfo), or null when the build has none.</summary>
    public static ApplicationVersionInfo GetApplicationVersionInfo()
    {
        TextAsset versionInfo = Resources.Load<TextAsset>("ApplicationVersionInfo");
        // Returns null when the file is missing; malformed JSON throws.
        return versionInfo != null ? JsonConvert.DeserializeObject<ApplicationVersionInfo>(versionInfo.text) : null;
    }
}
