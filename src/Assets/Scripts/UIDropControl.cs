/*
 * Drives a single drop icon: after ReInitialize it either follows a world object until that object
 * reports its action done, or flies to finalUIDestination at once. FlyToUI moves the icon along a
 * three-point iTween path through a pass point on the screen's middle row, scales it down, and
 * after the flight returns it to the object pool, firing onUIReached. Recycling clears the sound
 * and callback fields, so a pooled instance must be set up again before each ReInitialize.
 */
using FluxCore;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.calnero.managers.rewardManager;

public class UIDropControl : BaseUI
{
    public enum PassBy
    {
        Auto,
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Maximum sprite width and height, truncated to int and applied through SpriteSizeSetter when
    /// the drop reinitializes.
    /// </summary>
    public Vector2 size = new Vector2(100, 100);

    /// <summary>
    /// May be set late by onCollected handlers, because FlyToUI invokes them before checking this
    /// field.
    /// </summary>
    public GameObject finalUIDestination;

    public bool IsFlyingToUi { get; private set; }

    public string onCollectSfx;
    public string onStartSfx;
    public string onTargetReachSfx;
    /// <summary>
    /// Fired by OnBackToPool and cleared right after, and also fired from OnDestroy if still set.
    /// </summary>
    public Action onUIReached;

    public GameObject followObject;

    /// <summary>
    /// Seconds to wait after the followed object reports done before flying.
    /// </summary>
    public float waitDuration = 5f;

    /// <summary>
    /// Reused iTween argument tables, cleared before each use.
    /// </summary>
    private readonly Hashtable moveToParameters = new Hashtable();
    private readonly Hashtable scaleToParameters = new Hashtable();

    public bool zoomIn;

    public bool stayAtPassPoint;

    public PassBy passBy;

    private UISprite _selfSprite;
    private UISprite SelfSprite
    {
        get
        {
            if (_selfSprite == null)
            {
                _selfSprite = GetComponentInChildren<UISprite>();
            }
            return _selfSprite;
        }
    }

    private SpriteSizeSetter _sizeSetter;
    private SpriteSizeSetter SizeSetter
    {
        get
        {
            if (_sizeSetter == null)
            {
                _sizeSetter = SelfSprite.gameObject.AddMissingComponent<SpriteSizeSetter>();
            }
            return _sizeSetter;
        }
    }

    public Action<UIDropControl> onCollected;

    public void FlyToUI()
    {
        // Only the first call per spawn proceeds; ReInitializeRoutine clears the flag for the next
        // spawn.
        if (IsFlyingToUi)
        {
            return;
        }

        IsFlyingToUi = true;

        // disable collider
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = false;
        }

        // remove callback to parent if necessary
        if (followObject != null && followObject.GetComponent<ICanProvideActionDone>() != null)
        {
            GetComponent<UIFollowTarget>().SafetyDestroyComponent();
            followObject.GetComponent<ICanProvideActionDone>().OnActionDoneCallback -= ActionDoneFired;
        }

        if (!string.IsNullOrEmpty(onCollectSfx))
        {
            SingletonComponent<com.calnero.sounds.SoundManager>.Instance.PlaySound(onCollectSfx, false);
        }

        if (onCollected != null)
        {
            onCollected(this);
        }

        // stop coroutines if left any
        StopAllCoroutines();
        
        // special case - unexpected notification
        if (finalUIDestination == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Final destination is null", LogPriority.HIGH, "UIDropControl", "FlyToUI");
            OnBackToPool();
            return;
        }

        GameObject parentObject = Util.FindRoot(false).gameObject;

        float delay = UnityEngine.Random.Range(1.5f, 1.75f);

        var path = finalUIDestination.transform.position - transform.position;
        // The default quarter-way point is always replaced by the switch below, since Auto is
        // turned into Left or Right first.
        var passedPoint = transform.position + path.normalized * (path.magnitude / 4);

        if (passBy == PassBy.Auto)
        {
            var viewportSpacePoint = UICamera.mainCamera.WorldToViewportPoint(transform.position);
            // Icons in the right half cross through the left-hand point and vice versa; viewport x
            // 0.8 gives Left, which passes viewport point (0.25, 0.5).
            passBy = viewportSpacePoint.x > 0.5f ? PassBy.Left : PassBy.Right;
        }

        switch (passBy)
        {
            case PassBy.Left:
                passedPoint = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.25f, 0.5f, 0));
                break;
            case PassBy.Center:
                passedPoint = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
                break;
            case PassBy.Right:
                passedPoint = UICamera.mainCamera.ViewportToWorldPoint(new Vector3(0.75f, 0.5f, 0));
                break;
        }

        Vector3 targetPosition = finalUIDestination.transform.position;
        TweenPosition tweenParent = finalUIDestination.GetComponentInParent<TweenPosition>();
        // If the destination sits under an enabled TweenPosition, the target is shifted by the
        // offset between the tween's end point (to when playing forward, from in reverse) and its
        // current position, so the icon aims where the target will settle.
        if (tweenParent != null && tweenParent.enabled)
        {
            // get target position in inspector
            Vector3 targetLocalPosition = tweenParent.direction == AnimationOrTween.Direction.Forward ?
                tweenParent.to :
                tweenParent.from;

            // transform given position to world space position
            Vector3 targetWorldPosition = tweenParent.transform.TransformPoint(targetLocalPosition);

            // transform current position to world space position
            Vector3 currentWorldPosition = tweenParent.transform.TransformPoint(tweenParent.transform.localPosition);

            // tween has effect on target so remove it from the hook
            targetPosition += targetWorldPosition - currentWorldPosition;
        }

        moveToParameters.Clear();
        moveToParameters["position"] = finalUIDestination.transform;
        moveToParameters["time"] = delay;
        moveToParameters["easetype"] = iTween.EaseType.easeOutQuad;
        moveToParameters["movetopath"] = true;
        // The path starts at the icon, bends through passedPoint and ends at the adjusted target.
        moveToParameters["path"] = new Vector3[] { transform.position, passedPoint, targetPosition };

        iTween.MoveTo(gameObject, moveToParameters);

        // With zoomIn the icon grows to 1.1 over delay-1 seconds and then shrinks to 0.5 over the
        // last second; without it, it only shrinks to zero. Example: delay 1.6 gives 0.6 s of
        // growth, then the shrink from 0.6 s to 1.6 s.
        if (zoomIn)
        {
            scaleToParameters.Clear();
            scaleToParameters["scale"] = Vector3.one * 1.1f;
            scaleToParameters["time"] = delay - 1f;
            scaleToParameters["easetype"] = iTween.EaseType.easeOutSine;
            iTween.ScaleTo(gameObject, scaleToParameters);
        }

        scaleToParameters.Clear();
        scaleToParameters["scale"] = zoomIn ? Vector3.one * 0.5f : Vector3.zero;
        scaleToParameters["delay"] = delay - 1f;
        scaleToParameters["time"] = 1f;
        scaleToParameters["easetype"] = iTween.EaseType.easeOutSine;
        iTween.ScaleTo(gameObject, scaleToParameters);

        var followParticle = gameObject.AddChild("Prefabs/Particles/FollowParticle").GetComponent<FollowParticle>();
        // The trail particle is reparented to the UI root instead of staying under the icon.
        followParticle.transform.parent = parentObject.transform;
        followParticle.target = gameObject;

        // Recycling is timed to the end of the move tween.
        StartCoroutine(DestroyDropIn(delay));
    }

    public void ReInitialize(int afterFrames = 0)
    {
        StartCoroutine(ReInitializeRoutine(afterFrames));
    }

    public UIDropControl SetFollowObject(GameObject targetObject)
    {
        followObject = targetObject;

        return this;
    }

    public UIDropControl SetOnUiReached(Action callback)
    {
        onUIReached = callback;

        return this;
    }

    /// <summary>
    /// World points are mapped through the main camera's viewport into the UI camera, so something
    /// at the screen center lands at the UI center.
    /// </summary>
    public UIDropControl SetPosition(Vector3 position, bool isWorldPosition = false)
    {
        if (isWorldPosition)
        {
            var viewportSpacePoint = Camera.main.WorldToViewportPoint(position);
            transform.position =  UICamera.mainCamera.ViewportToWorldPoint(viewportSpacePoint);
        }
        else
        {
            transform.position = position;   
        }

        return this;
    }

    public UIDropControl SetSize(Vector2 s)
    {
        size = s;

        return this;
    }

    public UIDropControl SetWaitDuration(float seconds)
    {
        waitDuration = seconds;

        return this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (onUIReached != null)
        {
            onUIReached();
        }
    }

    private void ActionDoneFired()
    {
        StartCoroutine(FlyToUiAfterSeconds(waitDuration));
    }

    private IEnumerator DestroyDropIn(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (!string.IsNullOrEmpty(onTargetReachSfx))
        {
            SingletonComponent<com.calnero.sounds.SoundManager>.Instance.PlaySound(onTargetReachSfx, false);
        }

        OnBackToPool();
    }

    private IEnumerator FlyToUiAfterSeconds(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        FlyToUI();
    }

    /// <summary>
    /// Fires onUIReached before clearing it, destroys leftover iTween components so old tweens
    /// don't act on the next spawn, unsubscribes from followObject, then returns the object to the
    /// pool.
    /// </summary>
    private void OnBackToPool()
    {
        if (onUIReached != null)
        {
            onUIReached();
        }

        var allComponents = gameObject.GetComponentsInChildren<iTween>();
        for (int i = 0; i < allComponents.Length; i++)
        {
            Destroy(allComponents[i]);
        }

        // don't broke scale on next spawn
        transform.localScale = Vector3.one;

        // hygiene
        onCollectSfx = null;
        onTargetReachSfx = null;
        onStartSfx = null;
        onUIReached = null;
        onCollected = null;

        if (followObject != null && followObject.GetComponent<ICanProvideActionDone>() != null)
        {
            followObject.GetComponent<ICanProvideActionDone>().OnActionDoneCallback -= ActionDoneFired;
        }

        ObjectPool.Recycle(gameObject);
    }

    private void OnFollowParticleDestroy()
    {
        finalUIDestination.
            AddChild("Prefabs/Particles/ShineParticle").
            transform.localPosition = Vector3.zero;

        iTween.PunchScale(finalUIDestination, Vector3.one * 1.3f, 1f);
    }

    /// <summary>
    /// Runs afterFrames frames later, so values chained onto the control after creation are in
    /// place before size, sound and the follow-or-fly choice are applied.
    /// </summary>
    private IEnumerator ReInitializeRoutine(int afterFrames)
    {
        yield return new WaitForFrame(afterFrames);

        IsFlyingToUi = false;

        // don't broke scale on next spawn
        transform.localScale = Vector3.one;

        SizeSetter.MaxWidth = (int)size.x;
        SizeSetter.MaxHeight = (int)size.y;
        SizeSetter.ResetSize();

        if (!string.IsNullOrEmpty(onStartSfx))
        {
            SingletonComponent<com.calnero.sounds.SoundManager>.Instance.PlaySound(onStartSfx, false);
        }

        // Follows only objects that can signal completion; anything else, including no follow
        // object, flies immediately.
        if (followObject != null && followObject.GetComponent<ICanProvideActionDone>() != null)
        {
            StartFollowing();
        }
        else
        {
           FlyToUI();
        }
    }

    private void Start()
    {
        Init();
    }

    private void StartFollowing()
    {
        gameObject.AddMissingComponent<UIFollowTarget>().SetTarget(followObject.transform);
        followObject.GetComponent<ICanProvideActionDone>().OnActionDoneCallback += ActionDoneFired;
    }

    /// <summary>
    /// Any left mouse press, wherever it lands, sends this drop flying.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) ) 
        {
            FlyToUI();
        }
    }
}
