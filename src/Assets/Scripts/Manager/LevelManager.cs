/*
 * Tracks the player's level and experience, keeps them within limits taken from the "Levels"
 * table, and stores them in PlayerPrefs and in the "Common" flux data. InitializeManager must run
 * first. It reads PlayerPrefs, loads the table, derives maxLevel and maxExperience, waits for
 * DataManager, and replaces the values with flux data when that data is valid, then marks the
 * manager ready. AddExperience and GoToLevel raise experience. CheckLevelUp then moves the level
 * and grants mid-level or full-level rewards with popups. Each change passes through
 * SaveToPlayerPrefs, which notifies subscribers and then saves, and Save does nothing until the
 * manager is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using com.calnero.managers.rewardManager;
using com.calnero.quests;
using Object = System.Object;
using UnityEngine;
using UnityEngine.Analytics;

public class LevelManager : ManagerBase<LevelManager>
{
    #region Public Members

    public int energyIncreasePeriod;

    #endregion
    
    #region Private Members

    #region Delegates

	/// <summary>
	/// Receives the changed key ("Level" or "Experience") with its old and new values.
	/// </summary>
	private delegate void LevelRefreshedEvent(string prefName, int oldValue, int newValue);
	
	#endregion
	
	#region Events

	private event LevelRefreshedEvent LevelRefreshed;
	
	#endregion
    
    private int experience;
	private int level = 1;

    /// <summary>
    /// These stay at Int32.MaxValue until InitializeManager reads the table, so before that only
    /// the lower bounds of 0 and 1 apply.
    /// </summary>
    private int maxExperience = Int32.MaxValue;
    private int maxLevel = Int32.MaxValue;
	
	private LevelInfoCollection levelDetails;
	
	#endregion

    #region Properties

    public int Experience
    {
        get { return experience; }
        // Values out of range are clamped without notice. The cap, set in InitializeManager, is
        // one below the largest experience in the level table.
        private set { experience = Mathf.Clamp(value, 0, maxExperience); }
    }

    public int Level
    {
        get { return level; }
        private set { level = Mathf.Clamp(value, 1, maxLevel); }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Usable before the manager is ready. It falls back first to the Common flux data and then to
    /// the PlayerPrefs "Level" key, which defaults to 1.
    /// </summary>
    public static int GetCurrentLevel()
    {         
        if (IsManagerActiveAndReady())
        {
            return Instance.Level;
        }
        else if (DataManager.IsManagerActive())
        {
            var dataManager = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
            if (dataManager != null)
            {
                return dataManager.Level;
            }
        }
        
        return PlayerPrefs.GetInt("Level", 1);
    }

	public void AddDelegate(ILevelSubscriber subscriber)
	{
		if (subscriber != null)
		{
			LevelRefreshed += subscriber.LevelRefreshed;			
		}
	}
	
	public bool IsValid(int pLevel, int pExperience)
	{
		return (pLevel >= 1 && pLevel <= maxLevel && pExperience >= 0 && pExperience <= maxExperience);
	}

	public void LoadFluxData()
	{
		var data = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
		// Invalid flux data is ignored, leaving the PlayerPrefs values loaded earlier in place.
		if (data != null && IsValid(data.Level, data.Experience))
		{
			Level = data.Level;
			Experience = data.Experience;	
			LogManager.Instance.log("FluxData is loaded", type: "LevelManager");
		}
	}

    public void RemoveDelegate(ILevelSubscriber subscriber)
	{
		if (subscriber != null)
		{
			LevelRefreshed -= subscriber.LevelRefreshed;			
		}		
	}
	
	public void SaveFluxData(bool isImmediate = false)
	{
		var data = DataManager.Instance.GetFluxData<FluxCommonData>("Common");
		if (data != null)
		{
			data.Level = Level;
			data.Experience = Experience;
			
			DataManager.Instance.SyncFluxData("Common", data, isImmediate);
			LogManager.Instance.log("FluxData Saved", type: "LevelManager");
		}
	}
	
	public int XpNeededForNextLevel()
	{
		// Example: at 250 experience, with the next level's threshold at 300, this returns 50.
		return GetLevelExperience(Level + 1) - Experience;	
	}
	
	#endregion
	
	#region Private Methods
	
    private void NotifyDelegates(string prefName, int oldValue, int newValue)
	{
		if (LevelRefreshed != null)
		{
			LevelRefreshed(prefName, oldValue, newValue);
		}
		// Saving follows every notification, so each change a subscriber sees is also persisted.
		Save();		
	}
		
	 private void PrintLevelDetails()
    {
        //DEBUG
        foreach (var item in levelDetails.LevelInfoList)
        {
            LogManager.Instance.log("Level " + item.Id + "  Experience=" + item.Experience, type: "LevelManager");
        }
    }
	
	private void Start()
	{
		Init();
	}
		
	#endregion
	
	#region Override Methods
	
	public override IEnumerator InitializeManager()
	{    
		LoadFromPlayerPrefs();

		yield return AssetBundleManager.Instance.LoadCollectionAsyncFromXml<LevelInfoCollection>("Levels", (LevelInfoCollection loadedLevelDetails) =>
		{
		    // The lines after this yield read levelDetails and assume the callback has set it.
		    levelDetails = loadedLevelDetails;
		});

        maxExperience = levelDetails.LevelInfoList.Max(l => l.Experience) - 1;
        maxLevel = levelDetails.LevelInfoList.Max(l => l.Id);

        yield return DataManager.WaitForActivation();
        LoadFluxData();

		LogManager.Instance.log(levelDetails.LevelInfoList.Count + " level loaded", type: "LevelManager");
        SetManagerReady();
	}

	public override void InitializeRequiredBundles()
	{
		prioritizedBundles.Add("Levels");
	}

	public override void Save()
	{
        if (!IsReady())
            return;

        if (IsValid(Level, Experience))
        {   
            // Read before SetInt overwrites the key. A level change forces an immediate flux sync,
            // while an experience-only change does not. A missing key reads as 0, so the first
            // save is always immediate.
            bool directSave = PlayerPrefs.GetInt("Level") != Level;
            
			PlayerPrefs.SetInt("Level", Level);
			PlayerPrefs.SetInt("Experience", Experience);
	        PlayerPrefs.Save();

            SaveFluxData(directSave);
		}
		else
		{
			LogManager.Instance.logError("Data is not valid", type: "LevelManager");
		}
	}

	#endregion   
	
	#region Functions
	
	public void AddExperience(int exp, int reasonId, int reasonItemId = 0)
	{
	    if (exp >= 0)
	    {
			var old = Experience;

	        Experience += exp;

	        // A level-up is handled and saved before the experience change is reported.
	        CheckLevelUp(old, reasonId, reasonItemId);

	        // The experience is unchanged when exp is 0 or when it was already at the cap, and
	        // then nobody is notified.
	        if (Experience != old)
	        {
	            SaveToPlayerPrefs("Experience", old);
	        }
		
			// Logs the amount actually gained, which is smaller than exp when the cap clips it.
			LogManager.Instance.logDiff(reasonId, 3, Experience - old, Experience, Level, reasonItemId);
	    }
	    else if (exp < 0)
	    {
	        LogManager.Instance.log("AddExperience negative input: " + exp, priority : LogPriority.HIGH , type: "LevelManager");
	    }
	}
	
	public int GetCurrentValue(string prefName)
	{
        int value = 0;
		if (prefName == "Level")
		{
			value = Level;	
		} 
		else if (prefName == "Experience")
		{
			value = Experience;
		}
        // Any other key gives 0.
        return value;
	}
		
	public int GetLevelExperience(int l)
    {
        return GetLevelInfo(l).Experience;
    }
	
	public LevelInfo GetLevelInfo(int l)
	{	
		return levelDetails.GetLevelDetails(l);
	}
	
    public float GetLevelPercentage()
    {
        // Level 1 measures from 0. Example: thresholds of 100 for the current level and 300 for
        // the next, with 200 experience, give (200-100)/(300-100)*100 = 50.
        float levelPercentage = 100; 

        if (Level <= maxLevel)
        {         
            int currentLevelExperience = 0;
            if (Level > 1)
            {
                currentLevelExperience = GetLevelExperience(Level);
            }
            int nextLevelExperience = GetLevelExperience(Level + 1);
            
            levelPercentage = (float)(Experience - currentLevelExperience) /(float)(nextLevelExperience - currentLevelExperience) * 100;
        }
        return levelPercentage;
    }
	
    public void GoToLevel(int targetLevel, int reasonId, int reasonItemId = 0)
    {
        targetLevel = Mathf.Clamp(targetLevel, 1, maxLevel);
        if (Level < targetLevel)
        {
            // Each pass adds exactly the experience still missing for the next level, and
            // CheckLevelUp then advances one level with its rewards and popup. Going from 2 to 4
            // takes two passes.
            for (int index = Level; index < targetLevel; index++)
            {
                AddExperience(GetLevelExperience(Level + 1) - Experience, reasonId, reasonItemId);
            }
        }
    }

    public bool HasReachedMaxLevel()
    {
        return Level >= maxLevel;
    }

    public void ResetLevel()
    {
        Experience = 0;
        Level = 1;

    	// The current values are passed as the old values, so subscribers get equal old and new
    	// values.
    	SaveToPlayerPrefs("Experience", Experience);
       	SaveToPlayerPrefs("Level", Level);
    }
    
	#endregion

    #region PlayerPrefs KeyValue Storage

    private void CheckLevelUp(int oldExperience, int reasonId, int reasonItemId = 0)
    {
        var levelDifference = 0;
        // Scans from the top level down and stops at the highest level whose threshold the
        // experience meets, so one large gain can skip levels. Example: level 2 with 450
        // experience and thresholds of 300 for level 3, 400 for level 4 and 600 for level 5
        // reaches 4, a difference of 2. Only the reached level's reward and popup are given.
        for (int tempLevel = maxLevel; tempLevel > Level; tempLevel--)
        {
            LevelInfo levelInfo = GetLevelInfo(tempLevel);
            if (levelInfo.Experience <= Experience)
            {
                levelDifference = tempLevel - Level;
                Level = tempLevel;
                SaveToPlayerPrefs("Level", Level);
                break;
            }
        }
        if (levelDifference < 0)
        {
            LogManager.Instance.logError("CheckLevelUp Error", type: "LevelManager");
        }
        else if (levelDifference == 0 && Level < maxLevel)
        {
            // Example: thresholds of 300 and 400 give a halfway point of 350. A gain that goes
            // from below 350 to 350 or more grants the level's 50% reward, if one is set.
            var halfPoint = (GetLevelExperience(Level) + GetLevelExperience(Level + 1)) / 2;
            if (oldExperience < halfPoint && Experience >= halfPoint)
            {
                LevelInfo currentLevelInfo = GetLevelInfo(Level);
                if(currentLevelInfo.LevelRewardList.Find(r => r.Percentage == 50) != null)
                {
                    RewardManager.Instance.CommitRewards(currentLevelInfo.LevelRewardList.Find(r => r.Percentage == 50).Rewards, 101000, Level);
                    // level up mid
                    PopUpMeta meta = new PopUpMeta()
                    {
                        Priority = PopUpMeta.PriorityMidLevelUp
                    };
                    LevelCompletePopUp.PopUpData popupData = new LevelCompletePopUp.PopUpData();
                    popupData.ReachedLevel = Level;
                    meta.Data = popupData;
                    PopUpManager.Instance.CreatePopUp("MidLevelPopUp", meta);
                }
            }
        }
        else if (levelDifference > 0)
        {
            var levelReward = GetLevelInfo(Level).LevelRewardList.Find(r => r.Percentage == 100);

            RewardManager.Instance.CommitRewards(levelReward.Rewards, 101000, Level);

            //Checkpoint
            Analytics.CustomEvent("LevelUp", new Dictionary<string, object>() { { "Level", Level }});

            PopUpMeta meta1 = new PopUpMeta()
            {
                Priority = PopUpMeta.PriorityLevelUp,
            };
            LevelCompletePopUp.PopUpData popupData1 = new LevelCompletePopUp.PopUpData();
            popupData1.ReachedLevel = Level;
            meta1.Data = popupData1;
            PopUpManager.Instance.CreatePopUp("LevelCompletePopUp", meta1);

            LogManager.Instance.logState(101000);
            LogManager.Instance.logAction(101000, Level);
            LogManager.Instance.logDiff(reasonId, 4, levelDifference, Level, Level, reasonItemId);

			QuestManager.Instance.CheckForNewAvailableQuests();
            
            //Decoration container
            var storageManager = StorageManager.Instance;
            // Runs only on a level-up, after the rewards, popup, logs and quest check.
            storageManager.UpdateStorageCapacity(StorageType.Decoration, 0, 101000);

            //Refill Life
            var energy = ScoreManager.Instance.GetScoreDetails<Energy>(ScoreType.Energy);
            // Adds exactly the missing energy, so energy ends at its maximum.
            ScoreManager.Instance.AddScore(ScoreType.Energy, energy.MaxValue - energy.CurrentValue, 101000);
        }
    }

    private void LoadFromPlayerPrefs()
    {
		// Level
	 	Level = PlayerPrefs.GetInt("Level", 1);

		// Experience
        Experience = PlayerPrefs.GetInt("Experience", 0);
    }

    /// <summary>
    /// Does not write PlayerPrefs itself. It reads the current value of the key and notifies
    /// subscribers, and NotifyDelegates then calls Save.
    /// </summary>
    private void SaveToPlayerPrefs(string prefName, int oldValue)
    {
        int newValue = 0;
        if(prefName == "Level")
        {
            newValue = Level;
        }
        else if(prefName == "Experience")
        {
            newValue = Experience;
        }
        NotifyDelegates(prefName, oldValue, newValue);
    }

    #endregion
}
