/*
 * Builds the achievement list. On start it creates one AchievementButtonUI row for each visible
 * active achievement under a lazily found UIGrid, keyed by achievement Id so that each achievement
 * gets at most one row. It then repositions the grid and resets the scroll view.
 * RemoveAllAchivements calls PrepareForPool on every row, empties the map and repositions.
 */
using System;
using System.Collections.Generic;

using com.calnero.quests;
using UnityEngine;

using com.calnero.achievements;
using FluxCore;

/// <summary>
/// Achievement menu loader.
/// </summary>
public class AchievementMenuLoader : BaseUI
{
	private UIGrid aGrid;

	private UIScrollView aScrollView;

	/// <summary>
	/// Maps each achievement Id to its row; CreateAchievementUi checks this map, so an Id already
	/// present is skipped.
	/// </summary>
	private readonly Dictionary<int, AchievementButtonUI> achievementObjects = new Dictionary<int, AchievementButtonUI>();

	/// <summary>
	/// Looked up once among the children and cached; a null result is looked up again on the next
	/// access.
	/// </summary>
	public UIGrid AGrid
	{
		get
		{
			if (aGrid == null)
			{
				aGrid = gameObject.GetComponentInChildren<UIGrid>();
			}
			return aGrid;
		}
	}

	public UIScrollView AScrollView
	{
		get
		{
			if (aScrollView == null)
			{
				aScrollView = GetComponentInChildren<UIScrollView>();
			}
			return aScrollView;
		}
	}

	/// <summary>
	/// The achievements are copied to a list first because RemoveFromMenu removes keys from the
	/// dictionary, and changing a Dictionary while enumerating it throws.
	/// </summary>
	public void RemoveAllAchivements()
	{
		var removedAchievements = new List<ActiveAchievement>(achievementObjects.Count);
		foreach (var ach in achievementObjects.Values)
		{
			removedAchievements.Add(ach.RelatedAchievement);
		}
		foreach (var ach in removedAchievements)
		{
			RemoveFromMenu(ach);
		}
		RefreshMenu();
	}

	private void CreateAchievementUi(ActiveAchievement achievement)
	{
		if (!achievementObjects.ContainsKey(achievement.Id))
		{
			// Takes a pooled row, or instantiates the prefab under the grid when the pool returns
			// null.
			var questObj = ObjectPool.Spawn(Resources.Load<GameObject>("Prefabs/Menu/Quest/AchievementButton")) ?? AGrid.gameObject.AddChild("Prefabs/Menu/Quest/AchievementButton");
			questObj.SetUiParent(AGrid.gameObject);
			// Adds AchievementButtonUI if the prefab lacks it. RelatedAchievement is set before
			// ResetInformation because ResetInformation reads it.
			var questButtonUi = NGUITools.AddMissingComponent<AchievementButtonUI>(questObj);
			questButtonUi.RelatedAchievement = achievement;
			questObj.name = "Achievement" + achievement.Id;
			questButtonUi.ResetInformation();
			achievementObjects.Add(achievement.Id, questButtonUi);
		}
	}

	private void LoadAchievements()
	{
		foreach (var achievement in SingletonComponent<AchievementManager>.Instance.ActiveAchievementCollection.GetVisibleActiveAchievements())
		{
			CreateAchievementUi(achievement);
		}

		RefreshMenu();
		gameObject.GetComponent<UIPanel>().depth = gameObject.GetComponentInParent<UIPanel>().depth + 1;
	}

	private void OnEnable()
	{
		SingletonComponent<LogManager>.Instance.logAction(1402010, 0);
	}

	/// <summary>
	/// Lays the grid out again and returns the scroll view to its start after the rows change.
	/// </summary>
	private void RefreshMenu()
	{
		AGrid.Reposition();
		AScrollView.ResetPosition();
	}

	/// <summary>
	/// Null and unknown achievements are ignored; otherwise the row is prepared for the pool and
	/// dropped from the map.
	/// </summary>
	private void RemoveFromMenu(ActiveAchievement achievement)
	{
		if (achievement != null)
		{
			if (achievementObjects.ContainsKey(achievement.Id))
			{
				achievementObjects[achievement.Id].PrepareForPool();
				achievementObjects.Remove(achievement.Id);
			}
		}
	}

	private void Start()
	{
		Init();
		LoadAchievements();
	}
}
