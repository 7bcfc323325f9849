/*
 * Drives the interaction panel for an active skill item. SetSkillItem stores the item and its
 * current mastery, takes the energy requirement from that mastery, and points the icon and
 * progress widgets at the item's skill type. OpenPanel and usable-change notifications call
 * RefreshCoolDown, which shows either the use button or the speed-up controls. The speed-up path
 * spends Funbucks to reset the cooldown, or hands off to the bank pop-up when the purchase can't
 * be made.
 */
using UnityEngine;

public class SkillInteractionPanelUI : InteractionPanelUI<SkillInteractionPanelUI>, ISkillItemSubscriber, ISubscriber
{
	public ActiveSkillItem activeSkillItem;

	public TimeDifferenceUI cooldownLabel;

	public SkillProgressUI progressUI;

	public SkillIconSprite skillIcon;

	public UIButton speedUpButton;

	public UILabel speedUpPriceLabel;

	private Mastery currentMastery;

	public static void CheckInstance()
	{
		if (Instance == null)
		{
			GameObject gameObject = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Panels/SkillItemInteractionUI"));
			Util.SetUiParent(gameObject, UIAnchor.Side.Center);
		}
	}

	public override void CloseButtonClicked()
	{
		base.CloseButtonClicked();
		FluxCore.SingletonComponent<LogManager>.Instance.logAction(2304130, itemController.decorationId);
	}

	/// <summary>
	/// A cooldown of 0 means the item is ready, so the use button and progress label show. Any
	/// other value shows the speed-up button and the countdown instead.
	/// </summary>
	public void RefreshCoolDown()
	{
		int activeSkillItemCooldown = ManagerBase<SkillManager>.Instance.GetActiveSkillItemCooldown(activeSkillItem);
		if (activeSkillItemCooldown == 0)
		{
			useButton.gameObject.SetActive(true);
			speedUpButton.gameObject.SetActive(false);
			cooldownLabel.gameObject.SetActive(false);
			progressLabel.gameObject.SetActive(true);
		}
		else
		{
			useButton.gameObject.SetActive(false);
			speedUpButton.gameObject.SetActive(true);
			cooldownLabel.gameObject.SetActive(true);
			cooldownLabel.SetCountdown(activeSkillItemCooldown);
			// The countdown calls UpdateSpeedUpCost on each tick, so the price label follows the
			// shrinking reset cost.
			cooldownLabel.SetTickCallback(UpdateSpeedUpCost);
			progressLabel.gameObject.SetActive(false);
		}
		// Repositions the table after the visibility changes so the layout fits whichever set of
		// controls is now showing.
		_alignTable.Reposition();
	}

	public void SpeedUpButtonClicked()
	{
		int cooldownResetCost = activeSkillItem.GetCooldownResetCost();
		// The spend happens only for a positive cost the player can afford. A cost of 0 or too few
		// Funbucks both take the else branch, which flags the bank pop-up, finishes the
		// interaction and closes the panel.
		if (cooldownResetCost > 0 && ManagerBase<InventoryManager>.Instance.CheckCurrency(CurrencyTypes.Funbucks, cooldownResetCost))
		{
			ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(CurrencyTypes.Funbucks, cooldownResetCost, 2304160, activeSkillItem.DecorationId);
			ManagerBase<SkillManager>.Instance.ResetSkillItemCooldown(activeSkillItem);
		}
		else
		{
			showBankPopUp = true;
			FinishInteraction();
			CloseButtonClicked();
		}
	}

	private void UpdateSpeedUpCost()
	{
		speedUpPriceLabel.text = activeSkillItem.GetCooldownResetCost().ToString();
	}

	public void OnSkillItemUsableChange(ActiveSkillItem changedSkillItem)
	{
		// Ignores changes for other items, matched by GeneratedId, and changes that leave this
		// item unusable.
		if (activeSkillItem.GeneratedId == changedSkillItem.GeneratedId && changedSkillItem.IsUsable)
		{
			RefreshCoolDown();
		}
	}

	public void Subscribe()
	{
		ManagerBase<SkillManager>.Instance.AddDelegate(this);
	}

	public void CancelSubscription()
	{
		if (ManagerBase<SkillManager>.IsManagerActive())
		{
			ManagerBase<SkillManager>.Instance.RemoveDelegate(this);
		}
	}

	public override void BeforeClose()
	{
	}

	protected override float GetProgressValue()
	{
		// Fraction of the milestone reached. For example, a MilestoneUseCounter of 3 and a
		// MilestonePerUse of 4 give 0.75.
		return (float)activeSkillItem.MilestoneUseCounter / (float)currentMastery.MilestonePerUse;
	}

	protected override void RefreshDescription()
	{
		Decoration decorationDetailsById = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsById(activeSkillItem.DecorationId);
		progressLabel.SetLocalizationTextKey("ui.menu.skillinteraction.progress.label", "ItemName", decorationDetailsById.ItemInfo.Name);
	}

	public override void OpenPanel()
	{
		base.OpenPanel();
		RefreshCoolDown();
	}

	public void SetSkillItem(ItemController itemController, ActiveSkillItem activeSkillItem)
	{
		this.itemController = itemController;
		this.activeSkillItem = activeSkillItem;
		// The mastery is cached here because GetProgressValue reads currentMastery later.
		currentMastery = activeSkillItem.GetCurrentMastery();
		energyRequirement = currentMastery.Energy;
		if (interactionController != null)
		{
			interactionController.RefreshAnimations(activeSkillItem.SkillItem.SegmentedAction);
		}
		if (activeSkillItem == null)
		{
			FluxCore.SingletonComponent<LogManager>.Instance.logError("activeSkillItem is null", FluxCore.LogPriority.Critical, "SkillInteractionPanelUI", "Start");
		}
		// Icon and progress widgets not wired in the inspector are looked up once among the
		// children and then reused.
		if (skillIcon == null)
		{
			skillIcon = base.gameObject.GetComponentInChildren<SkillIconSprite>();
		}
		skillIcon.skillType = activeSkillItem.SkillItem.SkillType;
		if (progressUI == null)
		{
			progressUI = base.gameObject.GetComponentInChildren<SkillProgressUI>();
		}
		progressUI.skillType = activeSkillItem.SkillItem.SkillType;
		progressUI.Refresh();
	}
}
