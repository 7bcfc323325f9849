using UnityEngine;

/// <summary>
/// A short message on the interface that rises and fades out, then removes itself (the "tween" of TweenHelper):
/// its text is a localization key or set on uiLabel directly; it can stay over a target while it rises.
/// </summary>
public class TweenLabelUI : MonoBehaviour
{
    public UILabel uiLabel;

    public float duration = 2f;

    /// <summary>How far it rises over its duration, in interface pixels.</summary>
    public float riseDistance = 100f;

    private Transform followTarget;

    private Vector3 basePosition;

    private float elapsed;

    private void Awake()
    {
        if (uiLabel == null)
        {
            uiLabel = NGUITools.AddMissingComponent<UILabel>(gameObject);
        }
    }

    private void Start()
    {
        basePosition = transform.localPosition;
    }

    public TweenLabelUI SetDuration(float seconds)
    {
        duration = seconds;
        return this;
    }

    public TweenLabelUI SetLocalizationKey(string key)
    {
        NGUITools.AddMissingComponent<LocalizedLabelUI>(uiLabel.gameObject).SetLocalizationTextKey(key);
        return this;
    }

    public TweenLabelUI SetTextDimensions(int width, int height)
    {
        uiLabel.SetDimensions(width, height);
        return this;
    }

    /// <summary>Rises from over the target (an object of the interface or of the world) wherever it moves.</summary>
    public TweenLabelUI FollowTarget(Transform target)
    {
        followTarget = target;
        PlaceOverTarget();
        basePosition = transform.localPosition;
        return this;
    }

    private void PlaceOverTarget()
    {
        if (followTarget == null)
        {
            return;
        }
        Vector3 position = followTarget.position;
        if (followTarget.gameObject.layer != gameObject.layer)
        {
            Camera worldCamera = Camera.main;
            Camera uiCamera = Util.GetNguiCamera();
            if (worldCamera != null && uiCamera != null)
            {
                position = Util.ConvertCameraPosToAnother(position, worldCamera, uiCamera);
            }
        }
        transform.position = position;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float progress = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;

        if (followTarget != null)
        {
            PlaceOverTarget();
            basePosition = transform.localPosition;
        }
        transform.localPosition = basePosition + Vector3.up * (riseDistance * progress);
        uiLabel.alpha = progress < 0.5f ? 1f : 1f - (progress - 0.5f) * 2f;

        if (progress >= 1f)
        {
            Destroy(gameObject);
        }
    }
}
