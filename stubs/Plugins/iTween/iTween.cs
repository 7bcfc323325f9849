// Replacement for iTween (Bob Berkebile, pixelplacement): each tween is an iTween component added to the object it
// moves; it waits its delay, advances with Time.deltaTime in the frame loop, applies its easing and, when done, sends
// its "oncomplete" method name to "oncompletetarget" (the tweened object by default) and removes itself.
// Only what the game calls: MoveTo (to a position or along a path), ScaleTo, PunchScale, ShakePosition and Stop.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens position or scale by adding an iTween component to the target that counts down its delay,
/// advances each frame by Time.deltaTime, eases its values and, at the end, sends its "oncomplete"
/// message and destroys itself.
/// </summary>
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only these six ease types exist here, while iTween also has others such as spring, bounce
    /// and elastic, so those names fail in ToEaseType.
    /// </summary>
    public enum EaseType
    {
        easeInCubic,
        easeOutQuad,
        easeOutSine,
        easeOutExpo,
        linear,
        punch
    }

    public static class Defaults
    {
        public static float time = 1f;
        public static float delay = 0f;
        public static EaseType easeType = EaseType.easeOutExpo;
        public static bool isLocal = false;
    }

    public string type;

    public string method;

    public float time;

    public float delay;

    public EaseType easeType;

    public bool isRunning;

    private Hashtable tweenArguments;

    private bool isLocal;

    private float runningTime;

    private float percentage;

    private Vector3 from;

    private Vector3 to;

    private LTSpline path;

    #region Public API

    public static void MoveTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (args.Contains("position") && args["position"] is Transform)
        {
            args["position"] = ((Transform)args["position"]).position;
        }
        args["type"] = "move";
        args["method"] = "to";
        Launch(target, args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        args = CleanArgs(args);
        if (args.Contains("scale") && args["scale"] is Transform)
        {
            args["scale"] = ((Transform)args["scale"]).localScale;
        }
        args["type"] = "scale";
        args["method"] = "to";
        Launch(target, args);
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Hashtable args = new Hashtable();
        args["amount"] = amount;
        args["time"] = time;
        args["type"] = "punch";
        args["method"] = "scale";
        args["easetype"] = EaseType.punch;
        Launch(target, args);
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Hashtable args = new Hashtable();
        args["amount"] = amount;
        args["time"] = time;
        args["type"] = "shake";
        args["method"] = "position";
        args["easetype"] = EaseType.linear;
        Launch(target, args);
    }

    public static void Stop(GameObject target)
    {
        if (target == null)
        {
            return;
        }
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Dispose();
        }
    }

    #endregion

    #region Launching

    private static void Launch(GameObject target, Hashtable args)
    {
        if (target == null)
        {
            Debug.LogError("iTween Error: the target GameObject is null.");
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.RetrieveArgs(args);
    }

    // Unifies the keys to lower case and numbers to float, as iTween does.
    private static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable cleaned = new Hashtable(args.Count);
        foreach (DictionaryEntry item in args)
        {
            object value = item.Value;
            if (value is int)
            {
                value = (float)(int)value;
            }
            else if (value is double)
            {
                value = (float)(double)value;
            }
            cleaned[item.Key.ToString().ToLower()] = value;
        }
        return cleaned;
    }

    private void RetrieveArgs(Hashtable args)
    {
        tweenArguments = args;
        type = (string)args["type"];
        method = (string)args["method"];
        // A "speed" argument is ignored here: the duration comes only from "time" or the default,
        // whereas iTween derives the duration from speed when speed is given.
        time = args.Contains("time") ? (float)args["time"] : Defaults.time;
        delay = args.Contains("delay") ? (float)args["delay"] : Defaults.delay;
        easeType = args.Contains("easetype") ? ToEaseType(args["easetype"]) : Defaults.easeType;
        isLocal = args.Contains("islocal") ? (bool)args["islocal"] : Defaults.isLocal;
    }

    private static EaseType ToEaseType(object value)
    {
        if (value is EaseType)
        {
            return (EaseType)value;
        }
        // An unknown ease name makes Enum.Parse throw here, whereas iTween logs a warning and
        // falls back to its default ease type.
        return (EaseType)System.Enum.Parse(typeof(EaseType), value.ToString(), true);
    }

    #endregion

    #region Frame loop

    private void Update()
    {
        if (tweenArguments == null)
        {
            return;
        }

        if (!isRunning)
        {
            delay -= Time.deltaTime;
            if (delay > 0f)
            {
                return;
            }
            TweenStart();
        }

        runningTime += Time.deltaTime;
        percentage = time > 0f ? Mathf.Clamp01(runningTime / time) : 1f;
        Apply();
        if (percentage >= 1f)
        {
            TweenComplete();
        }
    }

    /// <summary>
    /// Unlike iTween, no "onstart" callback is sent on start, and Update sends no "onupdate", so
    /// "oncomplete" is the only callback that runs.
    /// </summary>
    private void TweenStart()
    {
        ConflictCheck();
        GenerateTargets();
        isRunning = true;
    }

    // A new tween of the same kind takes over from one already running on the object.
    private void ConflictCheck()
    {
        // A running tween with the same type and method is always removed here, whereas iTween
        // removes the new tween instead when both tweens have identical arguments.
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.isRunning && other.type == type && other.method == method)
            {
                other.Dispose();
            }
        }
    }

    private void TweenComplete()
    {
        isRunning = false;
        CallBack("oncomplete");
        Dispose();
    }

    private void CallBack(string callbackType)
    {
        if (!tweenArguments.Contains(callbackType))
        {
            return;
        }

        GameObject target = tweenArguments.Contains(callbackType + "target") ? (GameObject)tweenArguments[callbackType + "target"] : gameObject;
        object callback = tweenArguments[callbackType];
        object parameters = tweenArguments[callbackType + "params"];
        if (callback is string)
        {
            if (target != null)
            {
                target.SendMessage((string)callback, parameters, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (callback is System.Action<object>)
        {
            ((System.Action<object>)callback)(parameters);
        }
        else
        {
            Debug.LogError("iTween Error: Callback method references must be passed as a String!");
        }
    }

    private void Dispose()
    {
        tweenArguments = null;
        isRunning = false;
        Destroy(this);
    }

    #endregion

    #region Targets and applying

    private Vector3 CurrentPosition
    {
        get { return isLocal ? transform.localPosition : transform.position; }
        set
        {
            if (isLocal)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    private void GenerateTargets()
    {
        switch (type)
        {
            case "move":
                if (tweenArguments.Contains("path"))
                {
                    GenerateMoveToPathTargets();
                }
                else
                {
                    from = CurrentPosition;
                    to = tweenArguments.Contains("position") ? (Vector3)tweenArguments["position"] : from;
                }
                break;
            case "scale":
                from = transform.localScale;
                to = tweenArguments.Contains("scale") ? (Vector3)tweenArguments["scale"] : from;
                break;
            case "punch":
                from = transform.localScale;
                to = (Vector3)tweenArguments["amount"];
                break;
            case "shake":
                from = CurrentPosition;
                to = (Vector3)tweenArguments["amount"];
                break;
        }
    }

    private void GenerateMoveToPathTargets()
    {
        List<Vector3> supplied = new List<Vector3>();
        object path = tweenArguments["path"];
        if (path is Transform[])
        {
            foreach (Transform point in (Transform[])path)
            {
                supplied.Add(isLocal ? point.localPosition : point.position);
            }
        }
        else
        {
            supplied.AddRange((Vector3[])path);
        }

        // Unless told otherwise the object first travels from where it stands to the start of the path.
        bool moveToPath = !tweenArguments.Contains("movetopath") || (bool)tweenArguments["movetopath"];
        if (moveToPath && (supplied.Count == 0 || supplied[0] != CurrentPosition))
        {
            supplied.Insert(0, CurrentPosition);
        }
        if (supplied.Count == 1)
        {
            supplied.Add(supplied[0]);
        }

        // Control points before the first and after the last point, for the Catmull-Rom curve.
        var pathPoints = new Vector3[supplied.Count + 2];
        supplied.CopyTo(pathPoints, 1);
        pathPoints[0] = supplied[0] + (supplied[0] - supplied[1]);
        int last = supplied.Count - 1;
        pathPoints[pathPoints.Length - 1] = supplied[last] + (supplied[last] - supplied[last - 1]);
        path = new LTSpline(pathPoints);
    }

    private void Apply()
    {
        float eased = Ease(easeType, percentage);
        switch (type)
        {
            case "move":
                CurrentPosition = path != null ? path.interp(eased) : Vector3.LerpUnclamped(from, to, eased);
                break;
            case "scale":
                transform.localScale = Vector3.LerpUnclamped(from, to, eased);
                break;
            case "punch":
                transform.localScale = from + new Vector3(Punch(to.x, percentage), Punch(to.y, percentage), Punch(to.z, percentage));
                break;
            case "shake":
                float diminishing = 1f - percentage;
                CurrentPosition = from + new Vector3(
                    Random.Range(-to.x * diminishing, to.x * diminishing),
                    Random.Range(-to.y * diminishing, to.y * diminishing),
                    Random.Range(-to.z * diminishing, to.z * diminishing));
                break;
        }
    }

    #endregion

    #region Easing

    private static float Ease(EaseType ease, float value)
    {
        switch (ease)
        {
            case EaseType.easeInCubic:
                return value * value * value;
            case EaseType.easeOutQuad:
                return -value * (value - 2f);
            case EaseType.easeOutSine:
                return Mathf.Sin(value * (Mathf.PI * 0.5f));
            case EaseType.easeOutExpo:
                return value >= 1f ? 1f : -(float)System.Math.Pow(2.0, -10.0 * value) + 1f;
            default:
                return value;
        }
    }

    private static float Punch(float amplitude, float value)
    {
        if (value == 0f || value >= 1f)
        {
            return 0f;
        }
        const float period = 0.3f;
        return amplitude * (float)System.Math.Pow(2.0, -10.0 * value) * Mathf.Sin(value * (2f * Mathf.PI) / period);
    }

    #endregion
}
