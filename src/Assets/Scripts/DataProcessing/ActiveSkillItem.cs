/*
 * Holds the runtime state of one owned skill item: mastery level, milestone progress, usability
 * and a cooldown saved while the item is in storage. An instance is built either from
 * FluxSkillItemData or from a catalogue SkillItem plus a generated id, and its SkillItem
 * definition is looked up lazily by DecorationId through SkillManager. Cooldowns are keyed by
 * KeyPrefix plus GeneratedId, and GetGeneratedId reverses that key. PutInStorage and
 * TakeFromStorage work as a pair: the first copies the live cooldown into DurationLeft and removes
 * it, and the second hands it back to SkillManager and resets DurationLeft to -1.
 */
using FluxCore;
using Newtonsoft.Json;
using System;

public class ActiveSkillItem
{
    public static readonly string KeyPrefix = "SkillItem_";

    [JsonIgnore]
    public string cachedCooldownKey;
    public int DecorationId;
    /// <summary>
    /// -1 means no saved cooldown, and TakeFromStorage restores a cooldown only when the value
    /// differs from -1.
    /// </summary>
    public int DurationLeft = -1;
    public int GeneratedId;
    public int Id;
    public bool IsUsable;
    public int Mastery;
    public int Milestone;
    public int MilestoneUseCounter;
    private SkillItem skillItem;

    public ActiveSkillItem()
    {
    }

    public ActiveSkillItem(FluxSkillItemData fsItemData)
    {
        Id = fsItemData.Id;
        GeneratedId = fsItemData.GeneratedId;
        DecorationId = fsItemData.DecorationId;
        // Identity fields are copied first, then the shared progress fields go through the same
        // path used for later refreshes.
        CopyPropertyData(fsItemData);
    }

    public ActiveSkillItem(SkillItem skillItem, int generatedId)
    {
        Id = skillItem.Id;
        DecorationId = skillItem.DecorationId;
        GeneratedId = generatedId;
        // A new item starts usable at mastery level 1 with no saved cooldown, and Milestone and
        // MilestoneUseCounter stay at 0.
        IsUsable = true;
        DurationLeft = -1;
        Mastery = 1;
    }

    [JsonIgnore]
    public SkillItem SkillItem
    {
        get
        {
            if (skillItem == null)
            {
                // The result is cached only once it is non-null, so a failed lookup is repeated on
                // every access.
                skillItem = SkillManager.Instance.GetSkillItemByDecorationId(DecorationId);
            }
            return skillItem;
        }
    }

    public static int GetGeneratedId(string cooldownKey)
    {
        // For example, "SkillItem_42" gives 42, and a remainder that is not an integer makes
        // int.Parse throw.
        return int.Parse(cooldownKey.Replace(KeyPrefix, string.Empty));
    }

    public void CopyPropertyData(FluxSkillItemData fsItemData)
    {
        Mastery = fsItemData.Mastery;
        Milestone = fsItemData.Milestone;
        MilestoneUseCounter = fsItemData.MilestoneUseCounter;
        DurationLeft = fsItemData.DurationLeft;
        IsUsable = Convert.ToBoolean(fsItemData.IsUsable);
    }

    public string GetCooldownKey()
    {
        if (string.IsNullOrEmpty(cachedCooldownKey))
        {
            // The key is built once and then reused, so changing GeneratedId afterwards does not
            // change the key.
            cachedCooldownKey = FluxUtils.stringArrayToString(KeyPrefix, GeneratedId);
        }
        return cachedCooldownKey;
    }

    public int GetCooldownResetCost()
    {
        return GameManager.Instance.GetSkillItemCooldownResetCost(SkillManager.Instance.GetActiveSkillItemCooldown(this));
    }

    public Mastery GetCurrentMastery()
    {
        return SkillItem.GetMasteryByLevel(Mastery);
    }

    public ActiveSkill GetRelatedSkill()
    {
        return SkillManager.Instance.GetSkillDetails(SkillItem.SkillType);
    }

    public bool IsCurrentMilestoneCompleted()
    {
        return MilestoneUseCounter >= GetCurrentMastery().MilestonePerUse;
    }

    public void PutInStorage()
    {
        // The cooldown must be read before it is removed, otherwise the saved value would be lost.
        DurationLeft = SkillManager.Instance.GetActiveSkillItemCooldown(this);
        SkillManager.Instance.RemoveActiveSkillItemCooldown(this);
    }

    public bool RefreshMileStone()
    {
        Milestone++;
        MilestoneUseCounter = 0;
        int currentMasteryLvl = Mastery;
        // Example: Milestone goes from 2 to 3 and the counter resets; the method returns true only
        // if the mastery level for milestone 3 differs from the old one.
        Mastery = SkillItem.GetMasteryByMilestone(Milestone).Level;
        return currentMasteryLvl != Mastery;
    }

    public void TakeFromStorage()
    {
        if (DurationLeft != -1)
        {
            SkillManager.Instance.SetActiveSkillItemCooldown(this);
            DurationLeft = -1;
        }
    }

    public bool UpdateCounters()
    {
        MilestoneUseCounter++;
        // Example: with MilestonePerUse 5, the fifth call after a reset returns true, and so does
        // every later call until RefreshMileStone clears the counter.
        return MilestoneUseCounter >= GetCurrentMastery().MilestonePerUse;
    }
}
