/*
 * Tracks a player's progress in each skill and the rewards tied to skill levels. ActiveSkill holds
 * the saved value, level and last collected reward level for one skill id, and fetches its Skill
 * definition from SkillManager the first time it is needed. UpdateCurrentState compares the value
 * against the Skill's level Targets to set the level and the bounds of the current level, which
 * the progress text and percentage then use. ActiveSkillCollection holds the saved list, checks it
 * and finds entries by id, name or type. Skill returns the rewards for one level or adds up the
 * rewards over a range of levels.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.rewardManager;
using com.calnero.xml;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;
using System.Xml.Serialization;

public class ActiveSkill
{
	[JsonProperty("cl")]
	public int CurrentLevel;

	[JsonProperty("cv")]
	public int CurrentValue;

	[JsonProperty("i")]
	public int Id;

	/// <summary>
	/// Not serialized, so these bounds stay zero after loading until UpdateCurrentState runs.
	/// </summary>
	[JsonIgnore]
	public float NextLevelValue;

	[JsonIgnore]
	public float PrevLevelValue;

	[JsonIgnore]
	private Skill skillInfo;

	[JsonProperty("lcrl")]
	public int LastCollectedRewardLevel = 1;

	[JsonIgnore]
	public Skill SkillInfo
	{
		get
		{
			// The lookup result is cached, so the manager is asked only once per instance.
			if (skillInfo == null)
			{
				skillInfo = ManagerBase<SkillManager>.Instance.GetSkillContainer().GetSkill(Id);
			}
			return skillInfo;
		}
	}

	public ActiveSkill()
	{
		PrevLevelValue = 0f;
	}

	public ActiveSkill(int id, int curValue = 0, int curLevel = 1)
	{
		Id = id;
		CurrentValue = curValue;
		CurrentLevel = curLevel;
		PrevLevelValue = 0f;
	}

	public bool CheckXml()
	{
		return Id > 0 && CurrentValue >= 0 && CurrentLevel > 0 && LastCollectedRewardLevel > 0;
	}

	public void CollectSkillLevelRewards()
	{
		LastCollectedRewardLevel = CurrentLevel;
	}

	public string GetExperienceProgressText()
	{
		// Example: with Prev 100, Next 250 and CurrentValue 160, the text is "60/150".
		return (float)CurrentValue - PrevLevelValue + "/" + (NextLevelValue - PrevLevelValue);
	}

	public float GetPercentage()
	{
		// Same example gives 60 / 150 = 0.4, the fraction of the current level completed.
		return ((float)CurrentValue - PrevLevelValue) / (NextLevelValue - PrevLevelValue);
	}

	public void IncreaseSkillValue(List<SkillLevel> skillLevels, int value)
	{
		// Clamping keeps the value from going below zero when a negative amount is passed.
		CurrentValue = Mathf.Clamp(CurrentValue + value, 0, int.MaxValue);
		UpdateCurrentState(skillLevels);
	}

	public void ResetSkill(List<SkillLevel> skillLevels)
	{
		CurrentValue = 0;
		UpdateCurrentState(skillLevels);
	}

	public void UpdateCurrentState(List<SkillLevel> skillLevels)
	{
		// Levels are 1-based, and the first Target above the value sets the level. Example: with
		// Targets 100, 250, 500 and value 160, i is 1, so the level is 2, Prev is 100 and Next is
		// 250.
		for (int i = 0; i < skillLevels.Count; i++)
		{
			if (CurrentValue < skillLevels[i].Target)
			{
				CurrentLevel = i + 1;
				if (i >= 1)
				{
					PrevLevelValue = skillLevels[i - 1].Target;
				}
				else
				{
					PrevLevelValue = 0f;
				}
				NextLevelValue = skillLevels[i].Target;
				return;
			}
		}
		// Reached when the value meets every Target. The level is held at the last one and the
		// bounds run from the last Target to the MaxSkillExperience setting. The check skips the
		// update if the skill is already capped with valid bounds.
		if (CurrentLevel != skillLevels.Count || NextLevelValue <= PrevLevelValue)
		{
			CurrentLevel = skillLevels.Count;
			NextLevelValue = ManagerBase<GameManager>.Instance.GetGameSettingInt("MaxSkillExperience");
			PrevLevelValue = skillLevels[skillLevels.Count - 1].Target;
		}
	}
}

public class ActiveSkillCollection
{
	[XmlArrayItem("ActiveSkill")]
	[XmlArray("ActiveSkills")]
	public List<ActiveSkill> ActiveSkillList = new List<ActiveSkill>();

	public bool CheckXml()
	{
		bool result = false;
		// A null or empty list counts as invalid and logs a critical error.
		if (ActiveSkillList != null && ActiveSkillList.Count > 0 && ActiveSkillList.TrueForAll((ActiveSkill s) => s.CheckXml()))
		{
			result = true;
		}
		else
		{
			SingletonComponent<LogManager>.Instance.logError("CheckXML failed", LogPriority.Critical);
		}
		return result;
	}

	public ActiveSkill GetActiveSkill(int skillId)
	{
		return ActiveSkillList.Find((ActiveSkill s) => s.Id == skillId);
	}

	public ActiveSkill GetActiveSkill(string skillName)
	{
		// Each comparison reads SkillInfo, which can start the lazy manager lookup. Returns null
		// if nothing matches.
		return ActiveSkillList.Find((ActiveSkill s) => s.SkillInfo.Name == skillName);
	}

	public ActiveSkill GetActiveSkill(SkillType type)
	{
		return ActiveSkillList.Find((ActiveSkill s) => s.SkillInfo.Type == type);
	}
}

public class Skill
{
	public string Description;

	public int Id;

	public string Name;

	[XmlArrayItem("SkillLevel")]
	[XmlArray("SkillLevels")]
	public List<SkillLevel> SkillLevels = new List<SkillLevel>();

	public SpritePath Thumbnail;

	public SkillType Type;

	public List<RewardData> GetRewards(int level)
	{
		// Matches on the Level field, not the list position. A missing level or null rewards gives
		// an empty list.
		SkillLevel skillLevel = SkillLevels.Find((SkillLevel info) => info.Level == level);
		if (skillLevel != null && skillLevel.SkillLevelRewards != null)
		{
			return skillLevel.SkillLevelRewards;
		}
		return new List<RewardData>(0);
	}

	public List<RewardData> GetRewardsBetweenLevels(int lowerLevelLimit, int upperLevelLimit)
	{
		List<RewardData> list = new List<RewardData>();
		// The lower limit is excluded and the upper one included, so 1 and 3 add up the rewards of
		// levels 2 and 3.
		foreach (SkillLevel item in SkillLevels.Where((SkillLevel info) => info.Level > lowerLevelLimit && info.Level <= upperLevelLimit))
		{
			foreach (RewardData reward in item.SkillLevelRewards)
			{
				RewardData rewardData = list.Find((RewardData r) => r.Type == reward.Type && r.SubType == reward.SubType);
				if (rewardData != null)
				{
					rewardData.Value += reward.Value;
				}
				else
				{
					// Entries with the same Type and SubType are merged. Adding copies means the
					// merge changes only the copies, never the Skill's own reward data.
					list.Add(new RewardData(reward.Type, reward.SubType, reward.Value));
				}
			}
		}
		return list;
	}
}
