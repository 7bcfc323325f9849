/*
 * Shows how many achievement rewards are waiting to be claimed. It recounts on start, on each
 * achievement refresh and on each completed task, and hides its container when the count is zero.
 */
using UnityEngine;
using FluxCore;

/// <summary>
/// Achievement count UI.
/// </summary>
public class AchievementCountUI : BaseUI, com.calnero.achievements.IAchievementSubscriber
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
	#region IAchievementSubscriber implementation

	public void CancelSubscription()
	{
		if (SingletonComponent<com.calnero.achievements.AchievementManager>.IsManagerActive())
		{
			SingletonComponent<com.calnero.achievements.AchievementManager>.Instance.RemoveDelegate(this);
			// The task event is unhooked together with the delegate, so a removed counter is no
			// longer called through either.
			SingletonComponent<com.calnero.achievements.AchievementManager>.Instance.OnTaskComplete -= OnOnTaskComplete;
		}
	}

	public void OnAchievementRefresh(com.calnero.achievements.ActiveAchievement achievement)
	{
		UpdateCounter();
	}

	public void Subscribe()
	{
		SingletonComponent<com.calnero.achievements.AchievementManager>.Instance.AddDelegate(this);
		SingletonComponent<com.calnero.achievements.AchievementManager>.Instance.OnTaskComplete += OnOnTaskComplete;
	}

	private void OnOnTaskComplete(com.calnero.core.objective.TaskBase taskBase)
	{
		UpdateCounter();
	}
	#endregion

	/// <summary>
	/// _label must be assigned; the container is optional. A count of 0 hides the container, while
	/// 3 shows it with the text "3".
	/// </summary>
	private void UpdateCounter()
	{
		var claimableAchievementQuantity = SingletonComponent<com.calnero.achievements.AchievementManager>.Instance.GetUnclaimedRewardCount();
		_label.text = claimableAchievementQuantity.ToString();
		if (_container != null)
		{
			_container.SetActive(claimableAchievementQuantity > 0);
		}
	}
}
