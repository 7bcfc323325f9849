using System.Collections.Generic;

using UnityEngine;

using com.calnero.quests;
using FluxCore;

/// <summary>
/// The quest tab of the quest book: a button for every quest the player has been offered and not yet finished, in
/// the order of the quest collection. It follows the quests while the book is open and gives its buttons back to
/// the pool when the book closes.
/// </summary>
public class QuestMenuLoader : BaseUI, IQuestSubscriber
{
	private UIGrid qGrid;

	private UIScrollView qScrollView;

	private readonly Dictionary<int, QuestBookButtonUI> questObjects = new Dictionary<int, QuestBookButtonUI>();

	public UIGrid QGrid
	{
		get
		{
			if (qGrid == null)
			{
				qGrid = gameObject.GetComponentInChildren<UIGrid>();
			}
			return qGrid;
		}
	}

	public UIScrollView QScrollView
	{
		get
		{
			if (qScrollView == null)
			{
				qScrollView = GetComponentInChildren<UIScrollView>();
			}
			return qScrollView;
		}
	}

	public void DeleteQuests()
	{
		foreach (var questId in new List<int>(questObjects.Keys))
		{
			RemoveFromMenu(questId);
		}
		RefreshMenu();
	}

	#region IQuestSubscriber implementation
	public void CancelSubscription()
	{
		if (SingletonComponent<QuestManager>.IsManagerActive())
		{
			SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
		}
	}

	public void QuestRefreshed(ActiveQuest activeQuest)
	{
		if (activeQuest == null)
		{
			return;
		}

		if (IsShown(activeQuest))
		{
			if (!questObjects.ContainsKey(activeQuest.Id))
			{
				LoadQuests();
			}
		}
		else if (questObjects.ContainsKey(activeQuest.Id))
		{
			RemoveFromMenu(activeQuest.Id);
			RefreshMenu();
		}
	}

	public void Subscribe()
	{
		SingletonComponent<QuestManager>.Instance.AddDelegate(this);
	}
	#endregion

	private static bool IsShown(ActiveQuest activeQuest)
	{
		switch (activeQuest.QuestState)
		{
			case QuestStateType.New:
			case QuestStateType.Active:
			case QuestStateType.Progress:
			case QuestStateType.Accomplished:
			case QuestStateType.Expired:
				return true;
			default:
				return false;
		}
	}

	private void CreateQuestUi(ActiveQuest activeQuest, int order)
	{
		QuestBookButtonUI questButtonUi;
		if (!questObjects.TryGetValue(activeQuest.Id, out questButtonUi))
		{
			var questObj = ObjectPool.Spawn(Resources.Load<GameObject>(PrefabConstants.QUESTBOOK_QUEST_BUTTON)) ?? BlankQuestButton(QGrid.gameObject);
			Util.SetUiParent(questObj, QGrid.gameObject);
			questButtonUi = questObj.GetComponent<QuestBookButtonUI>();
			questButtonUi.aQuest = activeQuest;
			questButtonUi.ResetInformation();
			questObjects.Add(activeQuest.Id, questButtonUi);
		}

		// named by order so that the grid keeps the collection's order
		questButtonUi.gameObject.name = "Quest" + order.ToString("D3") + "_" + activeQuest.Id;
		if (questButtonUi.order != null)
		{
			questButtonUi.order.text = order.ToString();
		}
	}

	// Where the button's prefab is not shipped: a blank row holding its script and what the script sets up, the reward
	// table on its background, the serial quest's timer with its label, and the title.
	private static GameObject BlankQuestButton(GameObject grid)
	{
		var questObj = grid.AddChild(PrefabConstants.QUESTBOOK_QUEST_BUTTON);
		var questButtonUi = questObj.AddComponent<QuestBookButtonUI>();
		questButtonUi.rewards = NGUITools.AddChild(NGUITools.AddChild(questObj).AddComponent<UISprite>().gameObject).AddComponent<UITable>();
		questButtonUi.timer = NGUITools.AddChild(questObj).AddComponent<QuestTimerUI>();
		NGUITools.AddChild(questButtonUi.timer.gameObject).AddComponent<UILabel>();
		questButtonUi.questTitle = NGUITools.AddChild(questObj).AddComponent<UILabel>();
		return questObj;
	}

	private void LoadQuests()
	{
		QuestManager questManager = SingletonComponent<QuestManager>.Instance;
		int order = 0;
		foreach (Quest quest in questManager.questCollection.QuestList)
		{
			ActiveQuest activeQuest = questManager.GetActiveQuest(quest.Id);
			if (activeQuest != null && IsShown(activeQuest))
			{
				CreateQuestUi(activeQuest, ++order);
			}
		}

		RefreshMenu();
	}

	private void RefreshMenu()
	{
		QGrid.Reposition();
		QScrollView.ResetPosition();
	}

	private void RemoveFromMenu(int questId)
	{
		QuestBookButtonUI questButtonUi;
		if (questObjects.TryGetValue(questId, out questButtonUi))
		{
			questObjects.Remove(questId);
			if (questButtonUi != null)
			{
				questButtonUi.PrepareForPool();
				ObjectPool.Recycle(questButtonUi.gameObject);
			}
		}
	}

	private void Start()
	{
		Init();
		LoadQuests();
	}
}
