/*
 * Shows a skill's level and experience progress on an optional bar and optional labels. Refresh
 * fetches the current details from the skill manager and feeds them through SkillRefreshed, the
 * same method that handles the manager's change notifications, so both paths update the widgets
 * identically.
 */
using UnityEngine;

public class SkillProgressUI : BaseUI, ISkillSubscriber, ISubscriber
{
    public SkillType skillType;

    public UIProgressBar progressBar;

    public UILabel progressText;

    public UILabel skillLevelLabel;

    public void Refresh()
    {
        // Pulling details here and passing them to SkillRefreshed keeps one update path for both
        // first display and later notifications.
        SkillRefreshed(ManagerBase<SkillManager>.Instance.GetSkillDetails(skillType));
    }

    private void Start()
    {
        Init();
        Refresh();
    }

    public void CancelSubscription()
    {
        if (ManagerBase<SkillManager>.IsManagerActive())
        {
            ManagerBase<SkillManager>.Instance.RemoveDelegate(this);
        }
    }

    public void SkillRefreshed(ActiveSkill refreshedSkill)
    {
        if (refreshedSkill == null)
        {
            FluxCore.SingletonComponent<LogManager>.Instance.logError("Active skill is null", FluxCore.LogPriority.Critical);
            return;
        }
        // Only the configured skill type updates this widget. Every other refreshed skill is
        // ignored.
        if (refreshedSkill.SkillInfo.Type == skillType)
        {
            UpdateSkillLevelLabel(refreshedSkill.CurrentLevel);
            UpdateProgressBar(refreshedSkill);
        }
    }

    public void Subscribe()
    {
        if (ManagerBase<SkillManager>.IsManagerActive())
        {
            ManagerBase<SkillManager>.Instance.AddDelegate(this);
        }
    }

    private void UpdateProgressBar(ActiveSkill refreshedSkill)
    {
        if (progressBar != null)
        {
            // GetPercentage is cast to float because the NGUI progress bar takes a float value.
            progressBar.value = (float)refreshedSkill.GetPercentage();
        }
        if (progressText != null)
        {
            progressText.text = refreshedSkill.GetExperienceProgressText();
        }
    }

    private void UpdateSkillLevelLabel(int skillLevel)
    {
        // Each widget is optional, so a prefab can omit the bar, the text or the level label.
        if (skillLevelLabel != null)
        {
            skillLevelLabel.text = skillLevel.ToString();
        }
    }
}
