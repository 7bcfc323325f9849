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

    /// <summary>
    /// The inventory ribbon for the kind of the given collectible item.
    /// </summary>
    public static InventoryRibbonUI GetOrCreate(CollectibleItem item)
    {
        if (item == null)
        {
            throw new System.ArgumentNullException("item");
        }

        InventoryRibbonUI ribbon = GetOrCreate<InventoryRibbonUI>(PrefabConstants.INVENTORY_RIBBON,
            r => r.item != null && r.item.ItemInfo.Type == item.ItemInfo.Type);
        if (ribbon.item == null)
        {
            ribbon.item = item;
        }
        return ribbon;
    }

    /// <summary>
    /// The skill ribbon of the given skill.
    /// </summary>
    public static SkillRibbonUI GetOrCreateSkill(Skill skill)
    {
        if (skill == null)
        {
            throw new System.ArgumentNullException("skill");
        }

        SkillRibbonUI ribbon = GetOrCreate<SkillRibbonUI>(PrefabConstants.RIBBON_UI_SKILL,
            r => r.skill != null && r.skill.Id == skill.Id);
        if (ribbon.skill == null)
        {
            ribbon.skill = skill;
        }
        return ribbon;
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
