/*
 * Shows QuestManager's completed-quest count on a label. It recounts on start and on each quest
 * refresh, and hides the optional container when the count is zero.
 */
using UnityEngine;

using com.calnero.quests;
using FluxCore;

/// <summary>
/// Quest count UI.
/// </summary>
public class QuestCountUI : BaseUI, IQuestSubscriber
{
	[SerializeField]
	private GameObject _container;
	[SerializeField]
	private UILabel _label;

	#region Helpers

	private void Start()
	{
		Init();
		UpdateCounter();
	}
	#endregion
	#region IQuestSubscriber implementation

	/// <summary>
	/// Touches QuestManager only while it reports itself active.
	/// </summary>
	public void CancelSubscription()
	{
		if (SingletonComponent<QuestManager>.IsManagerActive())
		{
			SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
		}
	}

	public void QuestRefreshed(ActiveQuest quest)
	{
		UpdateCounter();
	}

	public void Subscribe()
	{
		SingletonComponent<QuestManager>.Instance.AddDelegate(this);
	}
	#endregion

	/// <summary>
	/// _label must be assigned. Two completed quests show "2" with the container on, while 0 shows
	/// "0" with the container off.
	/// </summary>
	private void UpdateCounter()
	{
		var claimableQuestQuantity = SingletonComponent<QuestManager>.Instance.GetCompletedQuestCount();
		_label.text = claimableQuestQuantity.ToString();
		if (_container != null)
		{
			_container.SetActive(claimableQuestQuantity > 0);
		}
	}
}
