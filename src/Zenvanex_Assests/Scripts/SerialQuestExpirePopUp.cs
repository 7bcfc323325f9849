/*
 * Offers to buy back an expired serial quest. Init wires the close and back buttons, validates the
 * popup data and resolves the serial quest from the active quest's id. It then fills in the price
 * button, title, countdown, first reward and quest giver. Buying checks and spends the price, asks
 * QuestManager to buy the quest and opens a RewardSinglePopUp for the first reward. As an
 * IQuestSubscriber, the popup closes once the shown quest reports it has ended completely.
 */
using FluxCore;

using com.calnero.managers;
using com.calnero.quests;

using UnityEngine;


/// <summary>
/// POPUP for representing expired serial quest and get option for buy it.
/// </summary>
public class SerialQuestExpirePopUp : PopUpBase, IQuestSubscriber
{
	public class PopUpData : PopUpDataBase
	{
		public ActiveQuest ActiveQuestInfo;
	}

	[SerializeField]
	private Transform questGiverTarget;
	[SerializeField]
	private UIButton backButton;
	[SerializeField]
	private UIButton closeButton;
	[SerializeField]
	private BuyButtonUI buyButton;
	[SerializeField]
	private TimeDifferenceUI countdownUi;
	[SerializeField]
	private LocalizedLabelUI questTitle;
	[SerializeField]
	private UISprite rewardIcon;
	[SerializeField]
	private LocalizedLabelUI rewardName;

	SerialQuest serialQuest;
	QuestGiverInfo questGiverInfo;

	protected override void Init()
	{
		base.Init();

		// Add close button click event
		this.closeButton.GetComponent<UIPlayTween>().tweenTarget = this.gameObject;
		EventDelegate.Add(this.closeButton.GetComponent<UIPlayTween>().onFinished, DestroyPopup);
		EventDelegate.Add(this.backButton.onClick, this.OnBackButtonClicked);

		PopUpData popupData = popUpData as PopUpData;
		// Missing data or a missing active quest destroys the popup before anything is looked up.
		if (popupData == null || popupData.ActiveQuestInfo == null)
		{
			SingletonComponent<LogManager>.Instance.logError("PopUpData is null", LogPriority.ERROR, "SerialQuestExpirePopUp", "Init");
			DestroyPopup();
			return;
		}

		// Get the serial quest info from id
		Quest quest = SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(
			popupData.ActiveQuestInfo.Id);

		// A non-serial quest closes the popup here, before its SerialQuestInfo is read.
		if (quest.IsSerialQuest == false)
		{
			Debug.LogError("The quest is not a serial quest!");
			DestroyPopup();
			return;
		}

		this.serialQuest = SingletonComponent<QuestManager>.Instance.serialQuestCollection.FindSerialQuestById(quest.SerialQuestInfo.Id);

		// Setup buy button
		this.buyButton.Initalize(this.serialQuest.Price, this.OnBuyButtonClicked);

		// Setup title
		this.questTitle.SetLocalizationTextKey(this.serialQuest.Name);

		// Setup Countdown
		this.countdownUi.SetCountdown((int)this.serialQuest.TimeLeftAfterExpiration().TotalSeconds, 1);

		// Setup Reward
		AtlasManager.Instance.SetSprite(this.rewardIcon, 
		                                SingletonComponent<RewardManager>.Instance.GetSpritePath(this.serialQuest.Rewards[0]));
		// Only the first entry of Rewards is shown, and only that entry is given on purchase.
		this.rewardName.SetLocalizationTextKey(SingletonComponent<RewardManager>.Instance.GetRewardName(this.serialQuest.Rewards[0]));

		// Setup quest giver
		this.questGiverInfo = SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(popupData.ActiveQuestInfo.Id).QuestGiverInfo;
		// The giver is added by a coroutine under questGiverTarget and released in DestroyPopup.
		this.StartCoroutine(CustomEvlevoManager.Instance.AddQuestGiver(this.questGiverInfo, this.questGiverTarget));
	}

	public override void DestroyPopup()
	{
		// The base destruction runs first, and the atlas and quest giver are released afterwards.
		base.DestroyPopup();

		AtlasManager.Instance.ReleaseAtlas(this.rewardIcon);
		CustomEvlevoManager.Instance.ReleaseQuestGiver(this.questGiverInfo);
	}

	// IQuestSubscriber
	public void CancelSubscription()
	{
		if (SingletonComponent<QuestManager>.IsManagerActive())
		{
			SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
		}
	}

	public void Subscribe()
	{
		SingletonComponent<QuestManager>.Instance.AddDelegate(this);
	}

	public void QuestRefreshed(ActiveQuest quest)
	{
		PopUpData popupData = this.popUpData as PopUpData;
		// Refreshes for any other quest are ignored.
		if (popupData == null || quest.Id != popupData.ActiveQuestInfo.Id)
		{
			return;
		}

		if (quest.IsEndedCompletely())
		{
			this.ClosePopUpAnimation();
		}
	}

	private void OnBackButtonClicked()
	{
		// Destroys this popup first, then opens the quest book on its Quest tab with the previous
		// scroll position restored.
		this.DestroyPopup();
		ManagerBase<PopUpManager>.Instance.CreatePopUp(
			"QuestBookPopUp", 
			new PopUpMeta
			{
				Data = new QuestBookPopUp.PopUpData
				{
					shouldScrollAtPreviousState = true,
					selectedTab = QuestBookPopUp.QuestBookTabType.Quest
				}
			});
	}

	private void OnBuyButtonClicked()
	{
		PopUpData popupData = this.popUpData as PopUpData;
		// When the currency check fails nothing is spent and the popup stays open.
		if (ManagerBase<InventoryManager>.Instance.CheckCurrency(this.serialQuest.Price, true) == false)
		{
			return;
		}

		ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(
			this.serialQuest.Price,
			1410010, 
			popupData.ActiveQuestInfo.Id);

		// The price is deducted before the quest is bought, and this method does not close the
		// popup itself.
		SingletonComponent<QuestManager>.Instance.BuyExpiredSerialQuest(popupData.ActiveQuestInfo);

		// Create commits the reward straight away and shows it, with the quest id passed as the
		// reason item id.
		RewardSinglePopUp.Create(
			this.serialQuest.Rewards[0],
			"ui.reward.singlepopup.title",
			1410010,
			popupData.ActiveQuestInfo.Id);
	}
}
