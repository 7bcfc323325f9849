using UI.Ribbon;
using UnityEngine;

/// <summary>
/// Finds the ribbon of a kind already on screen, or creates it from its prefab at the right edge of the screen.
/// </summary>
public static class RibbonFactory
{
    public static HomeValueRibbonUI GetOrCreateHomeValue()
    {
        return GetOrCreate<HomeValueRibbonUI>(PrefabConstants.RIBBON_UI_HOMEVALUE, r => true);
    }

    private static T GetOrCreate<T>(string prefabPath, System.Predicate<T> matches) where T : RibbonUIBase
    {
        foreach (T existing in Object.FindObjectsOfType<T>())
        {
            if (matches(existing))
            {
                return existing;
            }
        }

        GameObject parent = null;
        UIAnchor anchor = Util.FindAnchor(UIAnchor.Side.Right);
        if (anchor != null)
        {
            parent = anchor.gameObject;
        }

        GameObject prefab = Resources.Load<GameObject>(prefabPath);
        GameObject created;
        if (prefab != null)
        {
            created = NGUITools.AddChild(parent, prefab);
        }
        else
        {
            created = NGUITools.AddChild(parent);
            created.name = typeof(T).Name;
        }
        return NGUITools.AddMissingComponent<T>(created);
    }
}
