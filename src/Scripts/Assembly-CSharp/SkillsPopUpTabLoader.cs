/*
 * Builds the skill tabs at start. For each active skill that has a definition and at least one
 * level, it creates a button and an inactive content panel, links the button to the panel, and
 * gives both the skill. Skills missing a definition or levels are logged and skipped.
 */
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
		// A null parent falls back to this object.
		GameObject tabButton = NGUITools.AddChild((!(parent == null)) ? parent : base.gameObject, skillTabButtonPrefab);
		tabButton.SetActive(value: true);
		return tabButton;
	}

	private GameObject GetNewSkillTabPanel(GameObject parent = null)
	{
		GameObject tabPanel = NGUITools.AddChild((!(parent == null)) ? parent : base.gameObject, skillContentPanel);
		// Panels start inactive. SetDisplaySkill is called while inactive, so the panel's OnEnable
		// loads its rows only when the tab activates it.
		tabPanel.SetActive(value: false);
		return tabPanel;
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
		// One reposition after all buttons are added lays out the whole grid.
		skillTabButtonGrid.Reposition();
	}
}
