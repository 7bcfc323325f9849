/*
 * Unity context-menu commands that call SkillManager with the decorationId and generatedId set in
 * the inspector, for checking skill items by hand.
 */
using UnityEngine;

public class SkillItemTest : MonoBehaviour
{
    public int decorationId;
    public int generatedId;

    [ContextMenu("IsSkillItem")]
    void IsSkillItem()
    {
        Debug.Log(SkillManager.Instance.IsSkillItem(decorationId));
    }

    [ContextMenu("IsUsable")]
    void IsUsable()
    {
        ActiveSkillItem activeSkillItem = SkillManager.Instance.GetActiveSkillItemsByGeneratedId(generatedId);
        // Throws a NullReferenceException if no active skill item has this generatedId.
        Debug.Log(activeSkillItem.IsUsable);
    }

    [ContextMenu("Save")]
    void Save()
    {
        SkillManager.Instance.Save();
    }

    [ContextMenu("ShowCooldown")]
    void ShowCooldown()
    {
        ActiveSkillItem activeSkillItem = SkillManager.Instance.GetActiveSkillItemsByGeneratedId(generatedId);
        Debug.Log(SkillManager.Instance.GetActiveSkillItemCooldown(activeSkillItem));
    }

    [ContextMenu("UseItem")]
    void UseItem()
    {
        ActiveSkillItem skillItem = SkillManager.Instance.GetActiveSkillItemsByGeneratedId(generatedId);
        // The item is used only while it is usable.
        if (skillItem.IsUsable)
        {
            SkillManager.Instance.UseSkillItem(skillItem);
        }
    }
}
