/*
 * Keeps each skill's level and experience and the state of each skill item, and writes both to
 * saved data. InitializeManager loads the skill and skill item definitions from asset bundles,
 * creates an active record for every defined skill, applies saved data, then rebinds timers and
 * marks the manager ready; Save does nothing before then. IncreaseSkill raises experience and, on
 * a level-up, grants rewards, shows a pop-up, logs and saves. Skill items are added by decoration
 * or generated id, cost energy on each use and enter a timer-backed cooldown when their counters
 * advance; onTimeFinish makes them usable again. Changes reach subscribers through two private
 * events registered by AddDelegate, and item changes also reschedule one local notification.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using com.calnero.managers;
using com.calnero.tracer;
using com.calnero.quests;
using com.calnero.localization;
using com.calnero.sounds;
using com.calnero.managers.rewardManager;
using UnityEngine;

public sealed class SkillManager : ManagerBase<SkillManager>, ITimeRegister
{
    /// <summary>
    /// Subscribers never reach these events directly; AddDelegate and RemoveDelegate attach them by
    /// the interfaces they implement.
    /// </summary>
    private delegate void SkillItemUsableEvent(ActiveSkillItem activeSkillItem);
    private delegate void SkillRefreshedEvent(ActiveSkill skill);

    private event SkillManager.SkillItemUsableEvent SkillItemUsableChanged;
    private event SkillManager.SkillRefreshedEvent SkillRefreshed;

    /// <summary>
    /// The definition collections stay null until the InitializeManager load callbacks run, so
    /// lookups through them must wait until the manager is ready.
    /// </summary>
    private SkillCollection skillCollection;
    private SkillItemCollection skillItemCollection;
    /// <summary>
    /// The active collections are created with the manager and never replaced. They hold per-player
    /// state: one ActiveSkill per defined skill and one ActiveSkillItem per generated id.
    /// </summary>
    private readonly ActiveSkillCollection activeSkillCollection = new ActiveSkillCollection();
    private readonly ActiveSkillItemCollection activeSkillItemCollection = new ActiveSkillItemCollection();

    private NotificationInformationGeneral notification;
    /// <summary>
    /// Holds the running UpdateNotificationRoutine so UpdateNotification can stop it before
    /// starting another; the routine clears it when done.
    /// </summary>
    private Coroutine _notificationRoutine;

    /// <summary>
    /// A subscriber implementing both interfaces gets both events, and one implementing neither is
    /// ignored; adding the same subscriber twice makes it be called twice, as with any multicast
    /// delegate.
    /// </summary>
    public void AddDelegate(ISubscriber subscriber)
    {
        ISkillSubscriber skillSubscriber = subscriber as ISkillSubscriber;
        if (skillSubscriber != null)
            this.SkillRefreshed += new SkillManager.SkillRefreshedEvent(skillSubscriber.SkillRefreshed);
        ISkillItemSubscriber itemSubscriber = subscriber as ISkillItemSubscriber;
        if (itemSubscriber != null)
            this.SkillItemUsableChanged += new SkillManager.SkillItemUsableEvent(itemSubscriber.OnSkillItemUsableChange);
    }

    public ActiveSkillCollection GetActiveSkillContainer()
    {
        return this.activeSkillCollection;
    }

    public SkillCollection GetSkillContainer()
    {
        return this.skillCollection;
    }

    public ActiveSkill GetSkillDetails(string skillName)
    {
        return this.activeSkillCollection.GetActiveSkill(skillName);
    }

    public ActiveSkill GetSkillDetails(int skillId)
    {
        return this.activeSkillCollection.GetActiveSkill(skillId);
    }

    public ActiveSkill GetSkillDetails(SkillType type)
    {
        return this.activeSkillCollection.GetActiveSkill(type);
    }

    /// <summary>
    /// Both public overloads resolve the ActiveSkill and hand it to the private overload, which
    /// ignores a skill that was not found.
    /// </summary>
    public void IncreaseSkill(int skillId, int amount, int reasonId, int reasonItemId = 0)
    {
        ActiveSkill aSkill = this.activeSkillCollection.GetActiveSkill(skillId);
        this.IncreaseSkill(aSkill, amount, reasonId, reasonItemId);
    }

    public void IncreaseSkill(string skillName, int amount, int reasonId, int reasonItemId = 0)
    {
        ActiveSkill aSkill = this.activeSkillCollection.GetActiveSkill(skillName);
        this.IncreaseSkill(aSkill, amount, reasonId, reasonItemId);
    }

    /// <summary>
    /// Treats a null result from the id lookup as a missing skill.
    /// </summary>
    public bool IsSkillExist(int skillId)
    {
        return this.GetSkillDetails(skillId) != null;
    }

    /// <summary>
    /// Saved skill entries are keyed by SkillType name, as SaveFluxData writes them. They overwrite
    /// level and experience on the records InitializeManager already created, which is why this
    /// runs after those records exist.
    /// </summary>
    public void LoadFluxData()
    {
        FluxSkillInfosData skillInfosData = DataManager.Instance.GetFluxData<FluxSkillInfosData>("SkillInfos");
        if (skillInfosData != null)
        {
            foreach (KeyValuePair<string, FluxSkillInfoData> skillInfo in skillInfosData.SkillInfoDict)
            {
                ActiveSkill activeSkill = this.GetSkillDetails(skillInfo.Key.ToEnum<SkillType>(default(SkillType)));
                activeSkill.CurrentLevel = skillInfo.Value.SkillLevel;
                activeSkill.CurrentValue = skillInfo.Value.SkillExperience;
            }
            SingletonComponent<LogManager>.Instance.log("FluxSkillInfosData is loaded", LogPriority.Info, "SkillManager", "LoadFluxData", null);
        }
        FluxSkillItemsData skillItemsData = DataManager.Instance.GetFluxData<FluxSkillItemsData>("SkillItems");
        if (skillItemsData == null)
            return;
        // Items are matched by generated id: a known item is updated in place and an unknown one
        // is appended, so loading twice does not duplicate items.
        foreach (FluxSkillItemData skillItemData in skillItemsData.SkillItemDict.Values)
        {
            ActiveSkillItem activeSkillItem =
                this.GetActiveSkillItemsByGeneratedId(skillItemData.GeneratedId);
            if (activeSkillItem == null)
            {
                activeSkillItem = new ActiveSkillItem(skillItemData);
                this.activeSkillItemCollection.ActiveSkillItemList.Add(activeSkillItem);
            }
            else
            {
                activeSkillItem.CopyPropertyData(skillItemData);
            }
        }
        SingletonComponent<LogManager>.Instance.log("FluxSkillItemsData is loaded", LogPriority.Info, "SkillManager", "LoadFluxData", null);
    }

    public void RemoveDelegate(ISubscriber subscriber)
    {
        ISkillSubscriber skillSubscriber = subscriber as ISkillSubscriber;
        if (skillSubscriber != null)
            this.SkillRefreshed -= new SkillManager.SkillRefreshedEvent(skillSubscriber.SkillRefreshed);
        ISkillItemSubscriber itemSubscriber = subscriber as ISkillItemSubscriber;
        if (itemSubscriber != null)
            this.SkillItemUsableChanged -= new SkillManager.SkillItemUsableEvent(itemSubscriber.OnSkillItemUsableChange);
    }

    /// <summary>
    /// Looks up the active record by the definition's id and resets it against that skill's level
    /// table.
    /// </summary>
    public void ResetSkill(Skill skill)
    {
        this.activeSkillCollection.GetActiveSkill(skill.Id).ResetSkill(skill.SkillLevels);
    }

    /// <summary>
    /// Skill entries are upserted per SkillType name, so entries for skills no longer active stay
    /// in the saved data. The item dictionary is instead cleared and rebuilt, so removed items
    /// disappear from it.
    /// </summary>
    public void SaveFluxData(bool isImmediate = false)
    {
        FluxSkillInfosData skillInfosData = DataManager.Instance.GetFluxData<FluxSkillInfosData>("SkillInfos");
        if (skillInfosData != null)
        {
            foreach (ActiveSkill aSkill in this.activeSkillCollection.ActiveSkillList)
            {
                string key = aSkill.SkillInfo.Type.ToString();
                FluxSkillInfoData skillInfoData = new FluxSkillInfoData() {
                    SkillLevel = aSkill.CurrentLevel,
                    SkillExperience = aSkill.CurrentValue
                };
                if (skillInfosData.SkillInfoDict.ContainsKey(key))
                {
                    skillInfosData.SkillInfoDict[key] = skillInfoData;
                }
                else
                {
                    skillInfosData.SkillInfoDict.Add(key, skillInfoData);
                }
            }
            // Only the skill data honours isImmediate; the item data below is always synced with
            // false.
            DataManager.Instance.SyncFluxData("SkillInfos", skillInfosData, isImmediate);
            SingletonComponent<LogManager>.Instance.log("FluxSkillInfosData is saved", LogPriority.Info, "SkillManager", "SaveFluxData", null);
        }
        FluxSkillItemsData skillItemsData = DataManager.Instance.GetFluxData<FluxSkillItemsData>("SkillItems");
        if (skillItemsData == null)
            return;
        skillItemsData.SkillItemDict.Clear();
        foreach (ActiveSkillItem skillItem in this.activeSkillItemCollection.ActiveSkillItemList)
        {
            // IsUsable is stored as 1 or 0.
            FluxSkillItemData skillItemData = new FluxSkillItemData() {
                Id = skillItem.Id,
                DecorationId = skillItem.DecorationId,
                GeneratedId = skillItem.GeneratedId,
                Mastery = skillItem.Mastery,
                Milestone = skillItem.Milestone,
                MilestoneUseCounter = skillItem.MilestoneUseCounter,
                IsUsable = Convert.ToInt32(skillItem.IsUsable),
                DurationLeft = skillItem.DurationLeft
            };
            // Keys are generated ids as text; AddActiveSkillItem and LoadFluxData keep one item
            // per generated id, so Dictionary.Add does not meet a duplicate key.
            skillItemsData.SkillItemDict.Add(skillItem.GeneratedId.ToString(), skillItemData);
        }
        DataManager.Instance.SyncFluxData("SkillItems", skillItemsData, false);
        SingletonComponent<LogManager>.Instance.log("FluxSkillItemsData is saved", LogPriority.Info, "SkillManager", "SaveFluxData", null);
    }

    /// <summary>
    /// Returns -1 when no skill has that name, as List.FindIndex does.
    /// </summary>
    private int FindIndexBySkillName(string skillName)
    {
        return this.skillCollection.SkillList.FindIndex(s => s.Name == skillName);
    }

    /// <summary>
    /// Level and value are captured first, so the logs report the change IncreaseSkillValue
    /// actually applied rather than the requested amount.
    /// </summary>
    private void IncreaseSkill(ActiveSkill aSkill, int amount, int reasonId, int reasonItemId = 0)
    {
        if (aSkill == null)
            return;
        int currentLevel = aSkill.CurrentLevel;
        int currentValue = aSkill.CurrentValue;
        aSkill.IncreaseSkillValue(this.skillCollection.GetSkill(aSkill.Id).SkillLevels, amount);
        SingletonComponent<LogManager>.Instance.logDiff(reasonId, aSkill.SkillInfo.Type.GetPointDiffType(), aSkill.CurrentValue - currentValue, aSkill.CurrentValue, LevelManager.GetCurrentLevel(), reasonItemId);
        SingletonComponent<SoundManager>.Instance.PlaySound("sfx_skillPoint_collect", false);
        bool isImmediate = false;
        // A level-up, even across several levels, traces the task, commits rewards, queues one
        // pop-up, logs the level diff, checks quests and saves. isImmediate then makes the save in
        // NotifyDelegates immediate too.
        if (aSkill.CurrentLevel > currentLevel)
        {
            isImmediate = true;

            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.SkillLevelUp, "SkillName", aSkill.SkillInfo.Id.ToString());
            
            // Rewards are committed for each level passed: going from level 3 to 5 commits
            // GetRewards(3) and GetRewards(4), and the level diff logged below is 2.
            for (int index = currentLevel; index < aSkill.CurrentLevel; ++index)
                SingletonComponent<RewardManager>.Instance.CommitRewards(aSkill.SkillInfo.GetRewards(index), 2300100,
                    aSkill.Id);
            
            ManagerBase<PopUpManager>.Instance.CreatePopUp("SkillLevelUpPopUp", new PopUpMeta()
            {
                Priority = PopUpMeta.PrioritySkillUp,
                Data = new SkillLevelCompletePopUp.PopUpData()
                {
                    Type = aSkill.SkillInfo.Type
                }
            }, null, null);
            SingletonComponent<LogManager>.Instance.logDiff(reasonId, aSkill.SkillInfo.Type.GetLevelDiffType(), aSkill.CurrentLevel - currentLevel, aSkill.CurrentLevel, LevelManager.GetCurrentLevel(), reasonItemId);
            
            SingletonComponent<QuestManager>.Instance.CheckForNewAvailableQuests();
            this.SaveFluxData(false);
            SingletonComponent<LogManager>.Instance.logAction(2300100, aSkill.Id);
        }
        // Runs on every call, level-up or not, after the level-up work above.
        this.NotifyDelegates(aSkill, isImmediate);
    }

    /// <summary>
    /// Subscribers see the new values before the save.
    /// </summary>
    private void NotifyDelegates(ActiveSkill aSkill, bool isImmediate)
    {
        if (this.SkillRefreshed != null)
            this.SkillRefreshed(aSkill);
        this.SaveFluxData(isImmediate);
    }

    /// <summary>
    /// Item changes raise the item event, restart the notification routine and go through Save,
    /// which skips writing until the manager is ready.
    /// </summary>
    private void NotifyDelegates(ActiveSkillItem aSkillItem)
    {
        if (this.SkillItemUsableChanged != null)
            this.SkillItemUsableChanged(aSkillItem);
        this.UpdateNotification();
        this.Save();
    }

    private void Start()
    {
        this.Init();
    }

    public string GetLocalizedSkillName(SkillType type)
    {
        return LocalizationManager.Instance.GetLocalizedString(this.skillCollection.GetSkill(type).Name);
    }

    public string GetLocalizedSkillTitle(SkillType type)
    {
        string skillTitle = this.GetSkillTitle(this.skillCollection.GetSkill(type));
        return LocalizationManager.Instance.GetLocalizedString(skillTitle);
    }

    public string GetSkillTitle(string skillName)
    {
        return this.GetSkillTitle(this.skillCollection.GetSkill(skillName));
    }

    public string GetSkillTitle(int skillId)
    {
        return this.GetSkillTitle(this.skillCollection.GetSkill(skillId));
    }

    public string GetSkillTitle(Skill skill)
    {
        return this.skillCollection.GetTitle(skill, this.activeSkillCollection.GetActiveSkill(skill.Id).CurrentLevel);
    }

    /// <summary>
    /// Both asset loads start together and each callback bumps initializedBundleCounter, so the
    /// wait below resumes once both collections are in place.
    /// </summary>
    public override IEnumerator InitializeManager()
    {
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<SkillCollection>("Skills", loadedSkillCollection =>
        {
            this.skillCollection = loadedSkillCollection;
            this.initializedBundleCounter++;
        });
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<SkillItemCollection>("SkillItems", loadedSkillItemCollection =>
        {
            this.skillItemCollection = loadedSkillItemCollection;
            this.initializedBundleCounter++;
        });
        yield return new WaitUntil(() => this.initializedBundleCounter == 2);
        yield return DataManager.WaitForActivation(null);
        // Skills with no active record get one, so LoadFluxData and the loop below find a record
        // for each definition.
        foreach (Skill skill in this.skillCollection.SkillList)
        {
            if (this.activeSkillCollection.GetActiveSkill(skill.Id) == null)
                this.activeSkillCollection.ActiveSkillList.Add(new ActiveSkill(skill.Id, 0, 1));
        }
        this.LoadFluxData();
        SingletonComponent<LogManager>.Instance.log(this.skillCollection.SkillList.Count.ToString() + " Skills Loaded", LogPriority.Info, "SkillManager", "InitializeManager", null);
        SingletonComponent<LogManager>.Instance.log(this.activeSkillCollection.ActiveSkillList.Count.ToString() + " Active Skills Loaded", LogPriority.Info, "SkillManager", "InitializeManager", null);
        // With saved levels applied, each record collects its level rewards and updates its state
        // from the skill's level table.
        foreach (Skill skill in this.skillCollection.SkillList)
        {
            ActiveSkill activeSkill = this.activeSkillCollection.GetActiveSkill(skill.Id);
            if (activeSkill != null)
            {
                activeSkill.CollectSkillLevelRewards();
                activeSkill.UpdateCurrentState(skill.SkillLevels);
            }
        }
        this.gameObject.AddComponent<SkillItemStorageListener>();
        // Time entries tied to this game object are rebound once TimeManager is active, before the
        // manager reports ready.
        yield return (BaseManager<TimeManager>.WaitForActivation(() => SingletonComponent<TimeManager>.Instance.reboundAllTimeEntries(this.gameObject)));
        this.SetManagerReady();
    }

    public override void InitializeRequiredBundles()
    {
        this.prioritizedBundles.Add("Skills");
    }

    /// <summary>
    /// Before SetManagerReady this returns without saving, which also covers item changes made
    /// while loading.
    /// </summary>
    public override void Save()
    {
        if (!this.IsReady())
            return;
        bool saveData = this.activeSkillCollection != null && this.activeSkillCollection.CheckXml() || this.activeSkillItemCollection != null;
        if (!saveData)
            return;
        this.SaveFluxData(false);
    }

    /// <summary>
    /// Resolves the definition by decoration id; the overload below ignores a generated id that
    /// already has an active item.
    /// </summary>
    public void AddActiveSkillItem(int decorationId, int generatedId)
    {
        this.AddActiveSkillItem(this.GetSkillItemByDecorationId(decorationId), generatedId);
    }

    public void AddActiveSkillItem(SkillItem skillItem, int generatedId)
    {
        if (this.GetActiveSkillItemsByGeneratedId(generatedId) != null)
            return;
        ActiveSkillItem activeSkillItem = new ActiveSkillItem(skillItem, generatedId);
        this.activeSkillItemCollection.ActiveSkillItemList.Add(activeSkillItem);
        this.NotifyDelegates(activeSkillItem);
    }

    /// <summary>
    /// Checks each decoration placed in the room and each decoration held in its slots, one level
    /// of slots deep.
    /// </summary>
    public void CheckSkillItemActivationForRoom(Room room)
    {
        foreach (DecorationItem decorationItem in room.DecorationItems)
        {
            this.CheckSkillItemActivation(decorationItem.GeneratedId);
            foreach (DecorationSlot slot in decorationItem.Slots)
            {
                foreach (DecorationItem decoration in slot.Decorations)
                    this.CheckSkillItemActivation(decoration.GeneratedId);
            }
        }
    }

    /// <summary>
    /// A DurationLeft other than -1 is returned as is. With -1 the remaining seconds come from the
    /// item's timer, rounded up, so 12.2 seconds gives 13, and no timer gives 0.
    /// </summary>
    public int GetActiveSkillItemCooldown(ActiveSkillItem activeSkillItem)
    {
        if (activeSkillItem.DurationLeft != -1)
            return activeSkillItem.DurationLeft;
        ActiveTimeEntry activeEntry = SingletonComponent<TimeManager>.Instance.getActiveEntry(this.gameObject, activeSkillItem.GetCooldownKey());
        if (activeEntry == null)
            return 0;
        return Mathf.CeilToInt((float) activeEntry.GetSecondsToFinish());
    }

    public ActiveSkillItem GetActiveSkillItemsByDecorationId(int decorationId)
    {
        return this.activeSkillItemCollection.GetActiveSkillItemByDecorationId(decorationId);
    }

    public ActiveSkillItem GetActiveSkillItemsByGeneratedId(int generatedId)
    {
        return this.activeSkillItemCollection.GetActiveSkillItemByGeneratedId(generatedId);
    }

    public SkillItem GetSkillItemByDecorationId(int decorationId)
    {
        return this.skillItemCollection.GetSkillItemsByDecorationId(decorationId);
    }

    public SkillItem GetSkillItemById(int skillItemId)
    {
        return this.skillItemCollection.GetSkillItemById(skillItemId);
    }

    /// <summary>
    /// Filters the loaded definitions by skill type into a new list, as List.FindAll returns.
    /// </summary>
    public List<SkillItem> GetSkillItems(SkillType type)
    {
        return this.skillItemCollection.SkillItemList.FindAll(s => s.SkillType == type);
    }

    public bool IsSkillItem(int decorationId)
    {
        return this.GetSkillItemByDecorationId(decorationId) != null;
    }

    /// <summary>
    /// The timer is removed before the item, so no cooldown is left for an item no longer tracked;
    /// Save then writes the shortened item list.
    /// </summary>
    public void RemoveActiveSkillItem(ActiveSkillItem activeSkillItem)
    {
        this.RemoveActiveSkillItemCooldown(activeSkillItem);
        this.activeSkillItemCollection.ActiveSkillItemList.Remove(activeSkillItem);
        this.Save();
    }

    /// <summary>
    /// Deletes the item's timer only when one exists, so calling this for an item without a
    /// cooldown does nothing.
    /// </summary>
    public void RemoveActiveSkillItemCooldown(ActiveSkillItem activeSkillItem)
    {
        if (!SingletonComponent<TimeManager>.Instance.activeEntryExists(this.gameObject, activeSkillItem.GetCooldownKey()))
            return;
        SingletonComponent<TimeManager>.Instance.deleteTimeEntry(this.gameObject, activeSkillItem.GetCooldownKey(), true);
    }

    /// <summary>
    /// The remaining cooldown is measured before it is cleared so the log can report it; a stored
    /// DurationLeft is zeroed, otherwise the timer is deleted.
    /// </summary>
    public void ResetSkillItemCooldown(ActiveSkillItem activeSkillItem)
    {
        int itemCooldown = this.GetActiveSkillItemCooldown(activeSkillItem);
        if (activeSkillItem.DurationLeft != -1)
            activeSkillItem.DurationLeft = 0;
        else
            this.RemoveActiveSkillItemCooldown(activeSkillItem);
        activeSkillItem.IsUsable = true;
        
        SingletonComponent<LogManager>.Instance.logAction(2304160, activeSkillItem.DecorationId, new Dictionary<string, object>()
        {
            {"timeRemaining", itemCooldown.ToString()}
        });

        this.NotifyDelegates(activeSkillItem);
    }

    public void SetActiveSkillItemCooldown(ActiveSkillItem activeSkillItem)
    {
        // The timer length is DurationLeft when it is not -1, otherwise the cooldown of the item's
        // current mastery. The item stays unusable until onTimeFinish or ResetSkillItemCooldown
        // sets IsUsable again.
        SingletonComponent<TimeManager>.Instance.updateAndReboundTimeEntry(this.gameObject, activeSkillItem.GetCooldownKey(), (float) ((activeSkillItem.DurationLeft != -1) ? activeSkillItem.DurationLeft : activeSkillItem.GetCurrentMastery().MilestoneColldown), false);
        activeSkillItem.IsUsable = false;
        this.NotifyDelegates(activeSkillItem);
    }

    /// <summary>
    /// An unknown generated id is only logged.
    /// </summary>
    public void UseSkillItem(int generatedId)
    {
        ActiveSkillItem activeSkillItem = this.activeSkillItemCollection.GetActiveSkillItemByGeneratedId(generatedId);
        if (activeSkillItem == null)
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new object[]
            {
                "Skill item info cannot be found for id : ",
                generatedId
            }), LogPriority.Info, "SkillManager", "UseSkillItem", null);
        }
        else 
            this.UseSkillItem(activeSkillItem);
    }

    /// <summary>
    /// Energy for the current mastery level is deducted on every use; the milestone and mastery
    /// logs and the cooldown follow only when UpdateCounters reports a change.
    /// </summary>
    public void UseSkillItem(ActiveSkillItem activeSkillItem)
    {
        int reasonId = (int)LogAction.SkillInteractionComplete;
        int decorationId = activeSkillItem.DecorationId;
        SkillItem skillItem = this.skillItemCollection.GetSkillItemsByDecorationId(activeSkillItem.DecorationId);
        Mastery mastery = skillItem.GetMasteryByLevel(activeSkillItem.Mastery);

        ManagerBase<ScoreManager>.Instance.DecreaseScore(ScoreType.Energy, mastery.Energy, reasonId, decorationId);

        int previousMilestone = activeSkillItem.Milestone;
        if (activeSkillItem.UpdateCounters())
        {
            SingletonComponent<LogManager>.Instance.logDiff(reasonId,
                22,
                activeSkillItem.Milestone - previousMilestone,
                activeSkillItem.Milestone,
                LevelManager.GetCurrentLevel(),
                decorationId,
                new Dictionary<string, object>()
                {
                    {"diffSubType", activeSkillItem.DecorationId}
                });

            int previousMastery = activeSkillItem.Mastery;
            // Mastery is logged only when RefreshMileStone reports a change, with the diff taken
            // against the value captured just before.
            if (activeSkillItem.RefreshMileStone())
            {
                SingletonComponent<LogManager>.Instance.logAction(2304170,
                    activeSkillItem.DecorationId,
                    new Dictionary<string, object>()
                    {
                        {"masteryLevel", activeSkillItem.Mastery.ToString()}
                    });
                
                SingletonComponent<LogManager>.Instance.logDiff(reasonId,
                    21,
                    activeSkillItem.Mastery - previousMastery,
                    activeSkillItem.Mastery,
                    LevelManager.GetCurrentLevel(),
                    decorationId,
                    new Dictionary<string, object>()
                    {
                        {"diffSubType", activeSkillItem.DecorationId}
                    });
            }
                
            this.SetActiveSkillItemCooldown(activeSkillItem);
        }
    }

    /// <summary>
    /// The generated id must be numeric text, since int.Parse throws otherwise; decorations whose
    /// id resolves to 0 or less, or that are not skill items, are skipped first.
    /// </summary>
    private void CheckSkillItemActivation(string generatedId)
    {
        int decorationId = ManagerBase<HouseManager>.Instance.FindDecorationIdFromGeneratedId(generatedId);
        if (decorationId <= 0 || !this.IsSkillItem(decorationId))
            return;
        SkillItem skillItem = this.GetSkillItemByDecorationId(decorationId);
        if (skillItem == null)
            return;
        this.AddActiveSkillItem(skillItem, int.Parse(generatedId));
    }

    /// <summary>
    /// Restarting rather than stacking means rapid item changes leave one pending computation.
    /// </summary>
    private void UpdateNotification()
    {
        if (this._notificationRoutine != null)
            this.StopCoroutine(this._notificationRoutine);
        this._notificationRoutine = this.StartCoroutine(this.UpdateNotificationRoutine());
    }

    /// <summary>
    /// Waits for NotificationManager, then schedules the shared notification at the longest item
    /// cooldown: cooldowns of 0, 45 and 120 seconds schedule it in 120 seconds, and all zero ends
    /// it.
    /// </summary>
    private IEnumerator UpdateNotificationRoutine()
    {
        yield return NotificationManager.WaitForActivation(null);
        int notificationTime = 0;
        foreach (ActiveSkillItem activeSkillItem in this.activeSkillItemCollection.ActiveSkillItemList)
        {
            int skillItemCooldown = this.GetActiveSkillItemCooldown(activeSkillItem);
            if (notificationTime < skillItemCooldown)
                notificationTime = skillItemCooldown;
        }
        // Created once and reused for later schedules.
        if (this.notification == null)
            this.notification = new NotificationInformationGeneral("Ingame_SkillItem_Usable");
        if (notificationTime != 0)
            SingletonComponent<NotificationManager>.Instance.AddNotification(this.notification, (float) notificationTime, NotificationPlatform.iOS | NotificationPlatform.Android, Constants.NOTIFICATION_SUBSCRIBE_KEY_SKILL_ITEM, false);
        else
            SingletonComponent<NotificationManager>.Instance.EndNotification(Constants.NOTIFICATION_SUBSCRIBE_KEY_SKILL_ITEM.ToString(), true);
        this._notificationRoutine = null;
    }

    /// <summary>
    /// The key is turned back into a generated id to find the item whose timer ended; the item
    /// becomes usable, the action is logged and subscribers are told.
    /// </summary>
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        int generatedId = ActiveSkillItem.GetGeneratedId(subscribeKey);
        ActiveSkillItem skillItemByGeneratedId = this.activeSkillItemCollection.GetActiveSkillItemByGeneratedId(generatedId);
        skillItemByGeneratedId.IsUsable = true;
        SingletonComponent<LogManager>.Instance.logAction(2304150, skillItemByGeneratedId.DecorationId);
        this.NotifyDelegates(skillItemByGeneratedId);
    }
}
