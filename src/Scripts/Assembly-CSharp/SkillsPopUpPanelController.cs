/*
 * Content panel for one skill tab. SetDisplaySkill stores the skill and fills the title and level.
 * Enabling logs a view, animates the progress bar and spawns one row per mini-game and one per
 * skill item. Disabling returns every spawned row to the pool, so the rows are rebuilt each time
 * the panel is shown. Start waits one frame, then fills the experience text and the cash reward of
 * the next level.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers.rewardManager;
using FluxCore;
using UnityEngine;

public class SkillsPopUpPanelController : MonoBehaviour
{
	[SerializeField]
	private UILabel gemRewardAmountLabel;

	[SerializeField]
	private UILabel skillExperienceLabel;

	[SerializeField]
	private UITable skillItemTable;

	[SerializeField]
	private UILabel skillLevel;

	[SerializeField]
	private UIProgressBar skillProgressBar;

	[SerializeField]
	private UILabel skillTitle;

	[SerializeField]
	private UIButton questionMarkButton;

	private ActiveSkill toDisplaySkill;

	/// <summary>
	/// Every row spawned by LoadItemAndGames; all of them go back to the pool and the list is
	/// emptied on disable.
	/// </summary>
	private List<GameObject> _recyleList = new List<GameObject>();

	public void QuestionMarkButtonClicked()
	{
		if (toDisplaySkill == null || toDisplaySkill.SkillInfo == null)
		{
			return;
		}
		// Skill types not listed open no how-to pop-up.
		switch (toDisplaySkill.SkillInfo.Type)
		{
		case SkillType.COOK:
			ManagerBase<PopUpManager>.Instance.CreatePopUp("SkillsHowToCookPopUp");
			break;
		case SkillType.MUSIC:
			ManagerBase<PopUpManager>.Instance.CreatePopUp("SkillsHowToMusicPopUp");
			break;
		case SkillType.SPORT:
			ManagerBase<PopUpManager>.Instance.CreatePopUp("SkillsHowToSportPopUp");
			break;
		case SkillType.LOGIC:
			ManagerBase<PopUpManager>.Instance.CreatePopUp("SkillsHowToLogicPopUp");
			break;
		}
	}

	public SkillsPopUpPanelController SetDisplaySkill(ActiveSkill aSkill)
	{
		toDisplaySkill = aSkill;
		RefreshSkillTitle();
		RefreshSkillLevel();
		return this;
	}

	private void LoadItemAndGames()
	{
		List<SkillsPopUpItemBase> list = new List<SkillsPopUpItemBase>();
		foreach (MiniGameMeta miniGameMeta in ManagerBase<MiniGameManager>.Instance.GetMiniGameMeta(toDisplaySkill.SkillInfo.Type))
		{
			SkillsPopUpItemMiniGame minigameItemTemplate = SkillsPopUpItemFactory.GetMinigameItemTemplate(skillItemTable.gameObject);
			minigameItemTemplate.SetMiniGameMeta(miniGameMeta, toDisplaySkill);
			minigameItemTemplate.ResetInformation();
			list.Add(minigameItemTemplate);
			_recyleList.Add(minigameItemTemplate.gameObject);
		}
		List<SkillItem> skillItems = ManagerBase<SkillManager>.Instance.GetSkillItems(toDisplaySkill.SkillInfo.Type);
		// Items without a requirement sort first; otherwise the comparison uses the requirements'
		// own CompareTo.
		skillItems.Sort((SkillItem s1, SkillItem s2) => (s1.Requirement == null) ? (-1) : s1.Requirement.CompareTo(s2.Requirement));
		foreach (SkillItem item in skillItems)
		{
			SkillsPopUpItemDecoration skillsPopUpItemDecoration = null;
			// A failure on one item is logged and skipped, so the other rows are still built; the
			// component of a partly set-up row is destroyed immediately.
			try
			{
				ActiveSkillItem activeSkillItemsByDecorationId = ManagerBase<SkillManager>.Instance.GetActiveSkillItemsByDecorationId(item.DecorationId);
				skillsPopUpItemDecoration = SkillsPopUpItemFactory.GetDecorationItemTemplate(skillItemTable.gameObject);
				skillsPopUpItemDecoration.SetSkillItem(item, activeSkillItemsByDecorationId, item.Requirement);
				skillsPopUpItemDecoration.ResetInformation();
				list.Add(skillsPopUpItemDecoration);
				_recyleList.Add(skillsPopUpItemDecoration.gameObject);
			}
			catch (System.Exception ex)
			{
				if (skillsPopUpItemDecoration != null)
				{
					Object.DestroyImmediate(skillsPopUpItemDecoration);
				}
				SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("SkillItemUI creation failed :", item.Id.ToString(), " error : ", ex.Message), LogPriority.Critical, "SkillsPopUpPanelController", "SetDisplaySkill");
			}
		}
		// Asks the table to lay out all new rows on its next update instead of right away.
		skillItemTable.repositionNow = true;
	}

	private void OnEnable()
	{
		// Does nothing until SetDisplaySkill has run. The tab loader sets the skill while the
		// panel is inactive, so the first activation finds it.
		if (toDisplaySkill == null)
		{
			return;
		}
		SingletonComponent<LogManager>.Instance.logAction(2302000, toDisplaySkill.Id);
		RefreshSkillProgressBar();
		LoadItemAndGames();
		if (questionMarkButton != null)
		{
			// Added on enable and removed on disable, so the button holds one registration while
			// the panel is shown.
			EventDelegate.Add(questionMarkButton.onClick, QuestionMarkButtonClicked);
		}
	}

	private void OnDisable()
	{
		if (questionMarkButton != null)
		{
			EventDelegate.Remove(questionMarkButton.onClick, QuestionMarkButtonClicked);
		}
		for (int i = 0; i < _recyleList.Count; i++)
		{
			_recyleList[i].PrepareForPool();
		}
		_recyleList.Clear();
	}

	private void RefreshSkillLevel()
	{
		if (!(skillLevel == null))
		{
			skillLevel.text = toDisplaySkill.CurrentLevel.ToString();
		}
	}

	private void RefreshSkillProgressBar()
	{
		if (toDisplaySkill != null)
		{
			skillProgressBar.GetComponent<SliderEase>().Reset().SetTarget(toDisplaySkill.GetPercentage());
		}
	}

	private void RefreshSkillTitle()
	{
		if (toDisplaySkill != null)
		{
			skillTitle.text = ManagerBase<SkillManager>.Instance.GetLocalizedSkillTitle(toDisplaySkill.SkillInfo.Type);
		}
	}

	private IEnumerator Start()
	{
		skillItemTable.onReposition = delegate
		{
			// After each layout, the enclosing scroll view goes back to its start position.
			skillItemTable.GetComponentInParent<UIScrollView>().ResetPosition();
		};
		skillItemTable.Reposition();
		// Waits one frame before reading the skill; toDisplaySkill must be set by then, or the
		// lines below fail.
		yield return null;
		skillExperienceLabel.text = toDisplaySkill.GetExperienceProgressText();
		// Shows the Cash reward of the level after the current one: at level 3 it reads level 4's
		// rewards. The label is left unchanged when that level has no Cash reward.
		RewardData rewardData = toDisplaySkill.SkillInfo.GetRewards(toDisplaySkill.CurrentLevel + 1).Find((RewardData reward) => reward.Type == (int)RewardType.Cash);
		if (rewardData != null)
		{
			gemRewardAmountLabel.text = "x" + rewardData.Value;
		}
	}
}
