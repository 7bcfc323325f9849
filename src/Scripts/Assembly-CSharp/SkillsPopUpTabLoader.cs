using FluxCore;
using UnityEngine;

public class SkillsPopUpTabLoader : MonoBehaviour
{
	[SerializeField]
	private GameObject skillContentPanel;

	[SerializeField]
	private GameObject skillPanels;

	[SerializeField]
	private UIGrid skillTabButtonGrid;

	[SerializeField]
	private GameObject skillTabButtonPrefab;

	public UIGrid GetSkillTabButtonGrid()
	{
		return skillTabButtonGrid;
	}

	private GameObject GetNewSkillTabButton(GameObject parent = null)
	{
		GameObject gameObject = NGUITools.AddChild((!(parent == null)) ? parent : base.gameObject, skillTabButtonPrefab);
		gameObject.SetActive(value: true);
		return gameObject;
	}

	private GameObject GetNewSkillTabPanel(GameObject parent = null)
	{
		GameObject gameObject = NGUITools.AddChild((!(parent == null)) ? parent : base.gameObject, skillContentPanel);
		gameObject.SetActive(value: false);
		return gameObject;
	}

	private void Start()
	{
		foreach (ActiveSkill activeSkill in ManagerBase<SkillManager>.Instance.GetActiveSkillContainer().ActiveSkillList)
		{
			if (activeSkill.SkillInfo == null)
			{
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Skill doesn't have any details: ", activeSkill.Id.ToString()));
				continue;
			}
			if (activeSkill.SkillInfo.SkillLevels.Count == 0)
			{
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Skill doesn't have any levels: ", activeSkill.SkillInfo.Name));
				continue;
			}
			GameObject newSkillTabButton = GetNewSkillTabButton(skillTabButtonGrid.gameObject);
			GameObject newSkillTabPanel = GetNewSkillTabPanel(skillPanels.gameObject);
			newSkillTabButton.GetComponent<TabButton>().tabPanel = newSkillTabPanel;
			newSkillTabButton.GetComponent<SkillTabButtonController>().SetDisplaySkill(activeSkill);
			newSkillTabPanel.GetComponent<SkillsPopUpPanelController>().SetDisplaySkill(activeSkill);
		}
		skillTabButtonGrid.Reposition();
	}
}
