/*
 * Shows the localized name of one skill type in the UILabel on the same object. It refreshes when
 * its type is set and whenever the skill manager reports a refresh for a skill of that type.
 */
using UnityEngine;

public class SkillNameLabel : BaseUI, ISkillSubscriber, ISubscriber
{
	public SkillType skillType;

	private UILabel targetLabel;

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
		if (refreshedSkill == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("refreshedSkill cannot be null");
		}
		else if (refreshedSkill.SkillInfo.Type == skillType)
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
		if (targetLabel == null)
		{
			// The label is looked up lazily and cached, so Refresh works no matter which call
			// comes first.
			targetLabel = base.gameObject.GetComponent<UILabel>();
		}
		targetLabel.text = ManagerBase<SkillManager>.Instance.GetLocalizedSkillName(skillType);
	}

	private void Start()
	{
		Init();
		// Re-applies the serialized type so the label fills itself even when no caller sets a
		// type.
		SetSkillType(skillType);
	}
}
