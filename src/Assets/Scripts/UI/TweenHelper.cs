using UnityEngine;

/// <summary>
/// Shows short rising messages (tween labels) in the middle of the interface: any text, or the "busy" message
/// when the player taps while something is still in progress.
/// </summary>
public static class TweenHelper
{
    public static TweenLabelUI CreateTween()
    {
        GameObject parent = Util.FindAnchor(UIAnchor.Side.Center).gameObject;
        GameObject prefab = Resources.Load<GameObject>(PrefabConstants.TWEEN_LABEL);
        GameObject created;
        if (prefab != null)
        {
            created = NGUITools.AddChild(parent, prefab);
        }
        else
        {
            created = NGUITools.AddChild(parent);
            created.name = "TweenLabel";
        }
        return NGUITools.AddMissingComponent<TweenLabelUI>(created);
    }

    public static void CreateBusyTween()
    {
        CreateTween().SetLocalizationKey(LocalizationConstants.TWEEN_EVLEVO_BUSY);
    }
}
