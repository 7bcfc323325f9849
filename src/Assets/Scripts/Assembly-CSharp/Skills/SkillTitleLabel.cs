/*
 * Fills a LocalizedLabelUI with the localized title of one skill type, passed as the "SkillTitle"
 * replacement. It refreshes when the type is set and when the skill manager reports a refresh for
 * that type.
 */
using UnityEngine;

public class SkillTitleLabel : BaseUI, ISkillSubscriber, ISubscriber
{
	public SkillType skillType;

	private LocalizedLabelUI localizedLabelUI;

	public void CancelSubscription()
	{
		if (ManagerBase<SkillManager>.IsManagerActive())
		{
			ManagerBase<SkillManager>.Instance.RemoveDelegate(this);
		}
	}

	public void SetSkillType(SkillType type)
	{
		skillType = type;
		Refresh();
	}

	public void SkillRefreshed(ActiveSkill refreshedSkill)
	{
		if (refreshedSkill.SkillInfo.Type == skillType)
		{
			Refresh();
		}
	}

	public void Subscribe()
	{
		if (ManagerBase<SkillManager>.IsManagerActive())
		{
			ManagerBase<SkillManager>.Instance.AddDelegate(this);
		}
	}

	[ContextMenu("Refresh")]
	private void Refresh()
	{
		if (localizedLabelUI == null)
		{
			// Adds the LocalizedLabelUI only if it is missing, then caches it, so repeated
			// refreshes reuse the same component.
			localizedLabelUI = NGUITools.AddMissingComponent<LocalizedLabelUI>(base.gameObject);
		}
		localizedLabelUI.SetReplacementList("SkillTitle", ManagerBase<SkillManager>.Instance.GetLocalizedSkillTitle(skillType));
	}

	private void Start()
	{
		Init();
		// Applies the inspector value so the title fills itself without an explicit caller.
		SetSkillType(skillType);
	}
}
