/*
 * Tracks the player's standing with each friend as friend, enemy and romance points plus a level
 * derived from them, runs visits to a friend's room, and grants one daily visit reward per friend
 * up to a daily cap. InitializeManager loads the interaction and relation collections, then the
 * saved relation records, makes sure every known friend has a record, and loads the rewarded-visit
 * list through a TmpDataSyncer; the manager is marked ready only when that last load reports back.
 * Interactions go through InteractWithFriend to ApplyRelationImpacts, which clamps points,
 * recomputes the level, raises the two events and saves. A self-rescheduling timer clears the
 * rewarded-visit list at each day boundary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;

using FluxCore;
using FluxCore.Social;
using FluxCore.DataGenerator;
using FluxCore.Adaptors;
using com.calnero.requirements;
using com.calnero.managers.rewardManager;
using com.calnero.tracer;

/// <summary>
/// Singleton manager that also implements IFriendSubscriber, so FriendManager's add and remove
/// notifications create or drop relation records once Subscribe has registered it.
/// </summary>
public sealed class VisitManager : ManagerBase<VisitManager>, IFriendSubscriber
{
    #region Constants
    /// <summary>
    /// Name under which TmpDataSyncer stores the rewarded-visit list.
    /// </summary>
    private const string TMPDATA_SYNCER_VISITREWARDS = "visitrewards";
    #endregion

    #region Public Variables (Saved)
    /// <summary>
    /// Relation definitions from the "Relations" bundle, replaced whole when the load finishes;
    /// supplies the per-type point limits and the levels that CalculateRelationLevel chooses from.
    /// </summary>
    public RelationCollection relationCollection = new RelationCollection();
    /// <summary>
    /// Set by SetActiveFriend before that friend's data has arrived, so it can name a friend whose
    /// activeFriendUserData is still null.
    /// </summary>
    public string activeFriendId;
    /// <summary>
    /// Null from the moment SetActiveFriend is called until the community data callback stores the
    /// result; WaitForFriendData polls for it to become non-null.
    /// </summary>
    public FluxUserData activeFriendUserData;
    #endregion

    #region Delegates
    /// <summary>
    /// Raised by CheckRelationLevelUp with the friend id, the old level and the new level;
    /// listeners attach through AddDelegate.
    /// </summary>
    private event Action<string, RelationLevel, RelationLevel> RelationChanged;
    /// <summary>
    /// Raised by ApplyRelationImpacts only when at least one point value really changed after
    /// clamping.
    /// </summary>
    private event Action<string, RelationInfo> RelationProgressChanged;
    #endregion

    #region Private Variables (Saved)
    /// <summary>
    /// Relation state per friend. Keys read by LoadFluxData get "." plus the app id appended, and
    /// SaveFluxData writes back only the part before the first '.'.
    /// </summary>
    private readonly Dictionary<string, RelationInfo> friendRelations = new Dictionary<string, RelationInfo>();
    private InteractionCollection interactionCollection = new InteractionCollection();
    /// <summary>
    /// -1 means "not parsed yet"; SetActiveFriend resets it and GetActiveFriendId fills it on first
    /// use.
    /// </summary>
    private int cachedActiveFriendIntId;
    #endregion

    #region Private Variables (Local)
    /// <summary>
    /// Starts true but is overwritten from the "EnableVisit" setting after activation, where a
    /// missing setting gives false.
    /// </summary>
    private bool isVisitAvailable = true;
    /// <summary>
    /// Read from "EnableRelationLevelReward" after activation; gates max-level tracking in
    /// SetRelationLevel and the reward and popup in CheckRelationLevelUp.
    /// </summary>
    private bool isRelationLevelRewardEnable = false;

    // Daily visit fields
    private TmpDataSyncer visitSyncer;
    /// <summary>
    /// Stays 0 until settings are read; with 0, IsVisitRewardLimitReached compares count &gt;= 0
    /// and reports the limit as reached.
    /// </summary>
    private int dailyVisitRewardLimit = 0;
    /// <summary>
    /// Holds an empty collection until the syncer's load succeeds and replaces it; on a failed load
    /// the empty one stays.
    /// </summary>
    private DailyVisitFriendInfoCollection visitFriendInfoCollection;
    /// <summary>
    /// Seconds from the server's current time to the next local midnight, refreshed by
    /// RefreshVisitRewardPeriod and used both as the reset timer delay and as the value sent with
    /// each sync.
    /// </summary>
    private long visitRewardPeriodTotalSeconds = 0;

    /// <summary>
    /// Game setting that decides whether VisitFriend sends a visit gift.
    /// </summary>
    const string VISIT_GIFT_CONSTANT = "EnableVisitGift";
    #endregion

    #region Properties
    public bool IsVisitAvailable
    {
        get
        {
            return isVisitAvailable;
        }
    }
    #endregion

    #region Private Methods
    void Start()
    {
        Init();
    }

    public override IEnumerator InitializeManager()
    {
        // Both bundle loads are started without waiting; each callback stores its collection and
        // bumps the shared counter.
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<InteractionCollection>("Interactions", (loadedCollection) =>
        {
            interactionCollection = loadedCollection;

            initializedBundleCounter++;
        }, false);
        
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<RelationCollection>("Relations", (loadedCollection) =>
        {
            relationCollection = loadedCollection;

            initializedBundleCounter++;
        }, false);

        // Holds the coroutine until both load callbacks have run; if either never calls back,
        // initialization stops here.
        yield return new WaitUntil(() => initializedBundleCounter == 2);
        
        // Orders interactions by RelationType, then by RequiredRelationLevel within the same type.
        // For example, two Friend interactions requiring levels 3 and 1 come out as 1 then 3.
        interactionCollection.Interactions.Sort((a, b) =>
        {
            int i = a.RelationType.CompareTo(b.RelationType);
            return (i == 0) ? a.RequiredRelationLevel.CompareTo(b.RequiredRelationLevel) : i;
        });

        // Saved records are loaded first; the loop below then only creates records for friend ids
        // that have none, since GetFriendRelationInfo adds only when the lookup misses.
        LoadFluxData();
        foreach (FriendInfo friendInfo in SingletonComponent<FriendManager>.Instance.LoadAllFriends())
        {
            GetFriendRelationInfo(friendInfo.Id, true);
        }

        // The syncer uses FluxManager's client and the visit-rewards key.
        visitSyncer = new TmpDataSyncer(TMPDATA_SYNCER_VISITREWARDS, SingletonComponent<FluxManager>.Instance.client);
        visitFriendInfoCollection = new DailyVisitFriendInfoCollection();
        // On success, the loaded list replaces the empty one and initialization finishes with
        // true. On error it finishes with false, which skips scheduling the daily reset.
        visitSyncer.loadAsync<DailyVisitFriendInfoCollection>(
            (vfCollection) =>
            {
                visitFriendInfoCollection = vfCollection;
                FinishInitialization(true);
            },
            (error) => 
            {
                FinishInitialization(false);
            });
        
        // Settings are read only after game activation, which can come after FinishInitialization
        // has already marked the manager ready, so the defaults above apply until then.
        yield return GameManager.WaitForActivation();
        
        dailyVisitRewardLimit = GameManager.Instance.GetGameSettingInt("DailyVisitRewardLimit");
        isVisitAvailable = GameManager.Instance.GetGameSettingBool("EnableVisit", false);
        isRelationLevelRewardEnable = GameManager.Instance.GetGameSettingBool("EnableRelationLevelReward", false);
    }

    /// <summary>
    /// Names the same two bundles InitializeManager loads.
    /// </summary>
    public override void InitializeRequiredBundles()
    {
        prioritizedBundles.Add("Interactions");
        prioritizedBundles.Add("Relations");
    }

    /// <summary>
    /// Does nothing until the manager is ready, so a save requested before the loads finish does
    /// not write relation data.
    /// </summary>
    public override void Save()
    {
        if (!IsReady())
            return;

        SaveFluxData();
    }

    /// <summary>
    /// Attaches the subscriber to both events; a null subscriber is ignored.
    /// </summary>
    public void AddDelegate(IRelationSubscriber subscriber)
    {
        if (subscriber != null)
        {
            RelationChanged += subscriber.OnRelationChanged;
            RelationProgressChanged += subscriber.OnRelationProgressChanged;
        }
    }

    /// <summary>
    /// Detaches the same two handlers; it must be the subscriber instance that was added for
    /// removal to take effect.
    /// </summary>
    public void RemoveDelegate(IRelationSubscriber subscriber)
    {
        if (subscriber != null)
        {
            RelationChanged -= subscriber.OnRelationChanged;
            RelationProgressChanged -= subscriber.OnRelationProgressChanged;
        }
    }

    /// <summary>
    /// Visits friend evlevo's house
    /// </summary>
    /// <param name="friendId"></param>
    public void VisitFriend(string friendId)
    {
        // Visits that are disabled, or a repeat visit to the friend already being visited, only
        // close the loading panel. Every other request fetches the friend's data first and does
        // all its work in the callback.
        if(!VisitManager.Instance.IsVisitAvailable)
        {
            LoadingProgressPanelUI.CloseActivePanel();
            return;
        }

        if (VisitManager.Instance.IsVisitMode() && VisitManager.Instance.activeFriendId == friendId)
        {
            LoadingProgressPanelUI.CloseActivePanel();
            return;
        }

        // The callback runs after CommunityManager returns the data, so activeFriendUserData is
        // set when it is read here.
        VisitManager.Instance.SetActiveFriend(friendId, () =>
        {
            FluxRoomData roomData = VisitManager.Instance.activeFriendUserData.GetUserData<FluxRoomData>(FluxMetaDataType.Room1);
            // An invalid room shows the corrupt-data popup and stops before the player's room is
            // saved or any scene change starts.
            if (!CheckFluxData(roomData))
            {
                ConfirmationPopUp.CreatePopUp(new PopUpMeta()
                {
                    Data = new ConfirmationPopUp.PopUpData()
                    {
                        Title = "ui.popup.frienddatacorrupt.title",
                        Message = "ui.popup.frienddatacorrupt.info",
                        AcceptText = "ui.popup.frienddatacorrupt.okbutton.label"
                    }
                });
                LoadingProgressPanelUI.CloseActivePanel();
                return;
            }

            if(GameManager.Instance.GetGameSettingBool(VISIT_GIFT_CONSTANT, false))
            {
                SocialInteractionManager.Instance.SendVisitGift(friendId);
            }

            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.TT_Visit, new string[] { "FriendName", friendId });

            // The player's own room is saved before the scene parameters are reset and the room
            // changes.
            HouseManager.Instance.SaveRoom(false);

            // Old parameters are cleared first so only the "Visit" and "FriendId" entries added
            // next go with the room change.
            GameManager.Instance.CleanSceneParameters();
            
            GameManager.Instance.AddSceneParameter("Visit", "true");
            GameManager.Instance.AddSceneParameter("FriendId", friendId);

            LoadingProgressPanelUI.CloseActivePanel();

            // Room name is built from the friend id; for friend "42" it is "NPC_42_Room1".
            HouseManager.Instance.ChangeRoom("NPC" + "_" + friendId + "_" + "Room1", RoomType.Room, false, true);
        });
    }

    /// <summary>
    /// Defaults to the name stored in PlayerPrefs; in visit mode it reads the visited friend's
    /// common data instead, which requires activeFriendUserData to be loaded.
    /// </summary>
    public string GetHouseOwnerName(bool isVisitMode = false)
    {
        string ownerName = PlayerPrefs.GetString("EvlevoName");
        if (isVisitMode)
        {
            ownerName = VisitManager.Instance.activeFriendUserData.GetUserData<FluxCommonData>(FluxMetaDataType.Common).EvlevoName;
        }

        return ownerName;
    }

    public bool IsCameFromVisit()
    {
        // Looks one step back in scene history; no previous entry counts as not coming from a
        // visit.
        SceneHistory previousSceneHistory = GameManager.Instance.GetPreviousSceneHistory(1);
        return (previousSceneHistory != null && previousSceneHistory.IsVisitMode());

    }

    public string GetFriendId()
    {
        // Returns "0" whenever the current scene is not a visit.
        return IsVisitMode() ? VisitManager.Instance.activeFriendId : "0";
    }

    public bool IsVisitMode()
    {
        SceneHistory currentSceneHistory = GameManager.Instance.GetCurrentSceneHistory();
        return currentSceneHistory.IsVisitMode();
    }

    public int GetActiveFriendId()
    {
        // Parses the part before the first '.' once per active friend; "1234.x" gives 1234. A
        // failed parse makes TryParse store 0, which is then cached and not retried. An empty id
        // leaves the cached value as it is, -1 after SetActiveFriend.
        if (!string.IsNullOrEmpty(activeFriendId) && cachedActiveFriendIntId == -1)
        {
            int.TryParse(activeFriendId.Split('.')[0], out cachedActiveFriendIntId);
        }
        return cachedActiveFriendIntId;
    }
    #endregion

    #region Public Methods

    public bool IsVisitRewardAvailableForFriend(string friendId)
    {
        // Both the daily cap across all friends and the collection's own per-friend check must
        // allow the reward.
        return !IsVisitRewardLimitReached() && visitFriendInfoCollection.IsRewardAvailable(friendId);
    }

    public bool IsVisitRewardLimitReached()
    {
        // The cap counts every rewarded visit in the current period; with a limit of 5, the fifth
        // recorded visit makes this true.
        return visitFriendInfoCollection.VisitInfoList.Count >= dailyVisitRewardLimit;
    }

    public void SetActiveFriend(string friendId, Action callback)
    {
        // The id is set and the cached int id and the old user data are cleared before the
        // request, so callers see the new id right away but no data until the callback.
        activeFriendId = friendId;
        cachedActiveFriendIntId = -1;
        activeFriendUserData = null;

        // Requests the common, character-parts and Room1 data; the callback stores the result and
        // then runs the caller's callback, if one was given.
        CommunityManager.Instance.GetCommunityMemberData(
            friendId,
            new List<string>
            {
                FluxMetaDataType.Common,
                FluxMetaDataType.CharacterParts,
                FluxMetaDataType.Room1
            },
            (userData) =>
            {
                activeFriendUserData = userData;

                if (callback != null)
                    callback();
            });
    }
    
    public void VisitRewardRequested(GameObject targetGo)
    {
        // A null target is logged and ignored, because reward effects are thrown from its
        // position.
        if (targetGo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("targetGo cannot be null", LogPriority.LP_Low, null, null, null);
            return;
        }

        if (IsVisitRewardAvailable(targetGo))
        {
            int friendId = GetActiveFriendId();

            List<RewardData> rewards;
            // Celebrities get their fixed daily rewards and no lucky drops. Other friends get
            // rewards from their current relation level plus that level's lucky drops.
            Celebrity celebrity = CustomEvlevoManager.Instance.celebrityCollection.GetCelebrity(activeFriendId);
            if (celebrity != null) // If friend is celebrity give reward from celebrity daily rewards list
            {
                rewards = celebrity.DailyRewards;
            }
            else // If not give reward from relationLevel 
            {
                RelationLevel relationLevel = GetCurrentRelationLevel(activeFriendId);
                // A friend with no resolvable level gets nothing and the visit is not recorded.
                if (relationLevel == null)
                {
                    SingletonComponent<LogManager>.Instance.logError("Cannot find friend relation level", LogPriority.LP_High, "VisitManager", "VisitRewardRequested", null);
                    return;
                }

                rewards = PrepareVisitRewards(relationLevel);
                List<Drop> drops = relationLevel.DailyVisitDrops.GetLuckyDrops();
                foreach (Drop drop in drops)
                {
                    // Each drop is launched mostly upward with a small random sideways tilt,
                    // normalized and scaled to speed 150.
                    UIDropFactory.ThrowDrop(drop, 1205070, friendId, targetGo.transform.position, new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), 1f, 0f).normalized * 150f, Vector2.one * 200f);
                }
            }
            UIDropFactory.ThrowRewardAsGroup(rewards, 1205070, friendId, targetGo.transform.position);
            SingletonComponent<LogManager>.Instance.logAction(1205070, friendId, null, null, 0, string.Empty, LogPriority.LP_Medium);
            
            // Recorded after the rewards are thrown; the collection decides whether the entry is
            // new, and only a new entry is synced.
            VisitRewardCollected(activeFriendId);
        }
    }

    private List<RewardData> PrepareVisitRewards(RelationLevel relationLevel)
    {
        FriendInfo friendInfo = SingletonComponent<FriendManager>.Instance.GetFriend(activeFriendId);
        // Copies the level's list so that applying the multiplier does not change the shared
        // definition.
        List<RewardData> rewards = relationLevel.DailyVisitRewards != null ? new List<RewardData>(relationLevel.DailyVisitRewards) : null;
        // The multiplier applies only when the friend has social data for this vendor type.
        if (friendInfo.GetFriendSocialData(VendorType.Facebook) != null)
        {
            float multiplier = GameManager.Instance.GetGameSettingFloat("DailyVisitRewardFacebookMultiplier");
            // Values below 1 are raised to 1, so the multiplier never lowers a reward.
            if (multiplier < 1)
                multiplier = 1;
            for (int i = 0; i < rewards.Count; i++)
            {
                // Rounds up after multiplying; a value of 10 with multiplier 1.25 becomes
                // ceil(12.5) = 13.
                rewards[i] = new RewardData(rewards[i].Type, rewards[i].SubType, (int)(Mathf.Ceil(rewards[i].Value * multiplier)));
            }
            
        }
        return rewards;
    }

    private bool IsVisitRewardAvailable(GameObject targetGo)
    {
        // Requires visit mode, a non-empty active friend, an available reward and a target; it
        // reads activeFriendId, not the id of the friend in the current scene.
        return VisitManager.Instance.IsVisitMode() && !string.IsNullOrEmpty(activeFriendId) && IsVisitRewardAvailableForFriend(activeFriendId) && targetGo != null;
    }

    public IEnumerator WaitForFriendData(Action callback = null)
    {
        // Checks every frame until SetActiveFriend's request has stored the friend data.
        yield return new WaitUntil(() => activeFriendUserData != null);

        if (callback != null)
            callback();
    }

    private void VisitRewardCollected(string friendId)
    {
        // Only when AddVisitInfo accepts the entry is the list synced and the collection logged.
        if (visitFriendInfoCollection.AddVisitInfo(new DailyVisitFriendInfo(friendId)))
        {
            SyncFluxData();
            SingletonComponent<LogManager>.Instance.log("Visit Reward Collected SetAsync", LogPriority.LP_Low, "VisitManager", "VisitRewardCollected", null);
        }
    }

    // Relation Methods
    public void ApplyRelationImpacts(List<RelationImpact> impactList, string friendId, int reasonId, int reasonItemId = 0)
    {
        // A null list or an empty friend id is logged and nothing changes; otherwise the friend's
        // record is fetched or created so impacts always have a target.
        if (impactList == null)
        {
            SingletonComponent<LogManager>.Instance.logError("impactList cannot be null", LogPriority.LP_Low, null, null, null);
            return;
        }
        if (string.IsNullOrEmpty(friendId))
        {
            SingletonComponent<LogManager>.Instance.logError("friendId cannot be null", LogPriority.LP_Low, null, null, null);
            return;
        }

        RelationInfo pointInfo = GetFriendRelationInfo(friendId, true);
        bool isProgressChanged = false;
        // The level before any impact is kept so CheckRelationLevelUp can compare it with the
        // level after all impacts.
        RelationLevel currentRelationLevel = CalculateRelationLevel(pointInfo);

        foreach (RelationImpact impact in impactList)
        {
            int oldPoint = 0, newPoint = 0;
            switch (impact.Type)
            {
                case RelationType.Friend:
                    oldPoint = pointInfo.FriendPoint;
                    // Each point type is clamped to 0 through its level limit. Friend points 95
                    // with impact +10 and limit 100 become 100, and +5 is logged. Impact types
                    // outside these three cases change nothing.
                    pointInfo.FriendPoint = Mathf.Clamp(pointInfo.FriendPoint + impact.Impact, 0, relationCollection.LevelLimits[RelationType.Friend]);
                    newPoint = pointInfo.FriendPoint;
                    break;
                case RelationType.Enemy:
                    oldPoint = pointInfo.EnemyPoint;
                    pointInfo.EnemyPoint = Mathf.Clamp(pointInfo.EnemyPoint + impact.Impact, 0, relationCollection.LevelLimits[RelationType.Enemy]);
                    newPoint = pointInfo.EnemyPoint;
                    break;
                case RelationType.Romance:
                    oldPoint = pointInfo.RomancePoint;
                    pointInfo.RomancePoint = Mathf.Clamp(pointInfo.RomancePoint + impact.Impact, 0, relationCollection.LevelLimits[RelationType.Romance]);
                    newPoint = pointInfo.RomancePoint;
                    break;
            }

            // Impacts that clamping turned into no change are neither logged nor counted as
            // progress.
            if (oldPoint != newPoint)
            {
                isProgressChanged = true;
                SingletonComponent<LogManager>.Instance.logDiff(reasonId,
                                   impact.Type.GetPointDiffType(),
                                   newPoint - oldPoint,
                                   newPoint,
                                   LevelManager.GetCurrentLevel(),
                                   reasonItemId,
                                   null,
                                   0,
                                   string.Empty,
                                   LogPriority.LP_Medium);
            }
        }
        
        RelationLevel newRelationLevel = CalculateRelationLevel(pointInfo);

        // Notify Progress Change
        if (isProgressChanged && RelationProgressChanged != null)
        {
            RelationProgressChanged(friendId, pointInfo);
        }

        // Runs after the progress event, so listeners see new points before any level change is
        // announced.
        CheckRelationLevelUp(friendId, reasonId, reasonItemId, pointInfo, currentRelationLevel, newRelationLevel);

        // Refresh Data
        Save();
    }

    private void CheckRelationLevelUp(string friendId, int reasonId, int reasonItemId, RelationInfo relationInfo, RelationLevel oldRelationLevel, RelationLevel newRelationLevel)
    {
        // Check Level Up
        if (oldRelationLevel != newRelationLevel)
        {
            bool isLevelReached = SetRelationLevel(relationInfo, newRelationLevel, reasonId, reasonItemId);
            // Rewards are committed only when SetRelationLevel reports a new highest level for
            // this type, and otherwise the popup marks the reward as already claimed. Acquiantance
            // levels never get a popup, but RelationChanged fires whether or not rewards are
            // enabled.
            if (isRelationLevelRewardEnable && newRelationLevel.Type != RelationType.Acquiantance)
            {
                if (isLevelReached)
                {
                    RewardManager.Instance.CommitRewards(newRelationLevel.LevelUpRewards);
                }
                ManagerBase<PopUpManager>.Instance.CreatePopUp("RelationLevelUpPopUp", new PopUpMeta()
                {
                    Data = new RelationLevelUpPopUp.PopUpData()
                    {
                        Level = newRelationLevel,
                        IsRewardClaimed = !isLevelReached,
                        UnlockedInteractions = GetInteractionsUnlockedRecently(newRelationLevel)
                    }
                });
            }
        
            if (RelationChanged != null)
                RelationChanged(friendId, oldRelationLevel, newRelationLevel);
        }
    }

    public Interaction GetInteractionById(int id)
    {
        // Returns the first interaction with this id, or null.
        return interactionCollection.Interactions.Find(i => i.Id == id);
    }

    /// <summary>
    /// Get list of all interactions
    /// </summary>
    public List<Interaction> GetInteractions()
    {
        return interactionCollection.Interactions;
    }

    public List<Interaction> GetInteractionsForActiveFriend()
    {
        // Keeps the interactions whose requirements pass now, so the result depends on the current
        // game state rather than on a passed friend.
        return interactionCollection.Interactions.Where(i => i.Requirements.CheckRequirements()).ToList();
    }

    public List<Interaction> GetInteractionsUnlockedRecently(RelationLevel level)
    {
        List<Interaction> interactions = GetInteractionsForActiveFriend();
        // Among the interactions available now, keeps those with a RelationLevel requirement whose
        // SubType is this level's Id.
        return interactions.Where(i => i.Requirements.Any(req => req.Type == RequirementType.RelationLevel && req.SubType == level.Id)).ToList();
    }
    
    /// <summary>
    /// Interact with friend with given interaction.
    /// </summary>
    public void InteractWithFriend(Interaction interaction, string friendId, int reasonId, int reasonItemId = 0)
    {
        // Both arguments are checked so ApplyRelationImpacts receives only this interaction's
        // impact list for a real friend id.
        if (interaction == null)
        {
            SingletonComponent<LogManager>.Instance.logError("interaction cannot be null", LogPriority.LP_High, null, null, null);
            return;
        }
        if (string.IsNullOrEmpty(friendId))
        {
            SingletonComponent<LogManager>.Instance.logError("Friend Id not found for interaction", LogPriority.LP_High, null, null, null);
            return;
        }
        
        ApplyRelationImpacts(interaction.RelationImpacts,
                             friendId,
                             reasonId, 
                             reasonItemId);
    }

    /// <summary>
    /// Get RelationLevel for the Friend Id
    /// </summary>
    public RelationLevel GetCurrentRelationLevel(string friendId)
    {
        // Does not create a record, so a friend with no record gives null from
        // CalculateRelationLevel.
        return CalculateRelationLevel(GetFriendRelationInfo(friendId));
    }
    
    public int GetFriendCountByMinimumRelationLevel(RelationLevel minRelationLevel)
    {
        if (minRelationLevel != null)
        {
            // Counts friends of the same type at or above the given level. With a minimum of
            // Friend level 2, friends at Friend 2 and 3 count and Enemy 3 does not. A null level
            // gives 0.
            return friendRelations.Values.Count(relation => relation.RelationType == minRelationLevel.Type &&
                                                            relation.RelationLevel >= minRelationLevel.Level);
        }

        return 0;
    }

    public int GetFriendCountByRelationType(RelationType type)
    {
        return friendRelations.Values.Count(relation => relation.RelationType == type);
    }
    
    public RelationInfo GetFriendRelationInfo(string friendId, bool addIfNotExist = false)
    {
        RelationInfo pointInfo;
        // A hit returns the stored record. A miss returns null unless addIfNotExist is set, in
        // which case a fresh record gets its starting level, with reason ids 0, and is stored
        // under this id.
        if (!friendRelations.TryGetValue(friendId, out pointInfo) && addIfNotExist)
        {
            // Add if doesn't exist
            pointInfo = new RelationInfo();

            RelationLevel newLevel = CalculateRelationLevel(pointInfo);
            if (newLevel != null)
            {
                SetRelationLevel(pointInfo, newLevel, 0, 0);
            }

            friendRelations.Add(friendId, pointInfo);
        }
        return pointInfo;
    }

    public RelationLevel GetRelationLevelById(int id)
    {
        RelationLevel level;
        // Searches each relation's levels in order and returns the first level with this id, or
        // null.
        foreach (Relation r in relationCollection.Relations)
        {
            level = r.Levels.Find(l => l.Id == id);
            if (level != null)
                return level;
        }
        return null;
    }

    public int GetRelationLevelLimit(RelationType type)
    {
        return relationCollection.GetLevelLimit(type);
    }

    private RelationLevel CalculateRelationLevel(RelationInfo relationInfo)
    {
        if (relationInfo == null)
        {
            return null;
        }

        RelationLevel outputLevel = null;

        foreach (Relation r in relationCollection.Relations)
        {
            // A relation whose MaxRomance is positive is skipped once romance points reach it, so
            // romance can rule out levels such as friendship.
            if (r.MaxRomance > 0 && relationInfo.RomancePoint >= r.MaxRomance)
                continue;

            RelationLevel level = r.GetLevel(relationInfo);
            if (level != null)
            {
                // A later candidate replaces the current pick if its type has more points or its
                // Target is higher, so the relation order matters. Friend at 30 points with target
                // 10, then Romance at 20 points with target 15: Romance wins on target.
                if (outputLevel == null ||
                   relationInfo.GetValueForType(r.Type) > relationInfo.GetValueForType(outputLevel.Type) ||
                   level.Target > outputLevel.Target)
                {
                    outputLevel = level;
                }
            }
        }

        return outputLevel;
    }

    private void RemoveFriendRelationInfo(string friendId)
    {
        // The removal is saved at once through Save, which writes nothing until the manager is
        // ready.
        friendRelations.Remove(friendId);
        Save();
    }

    private bool SetRelationLevel(RelationInfo rInfo, RelationLevel rLevel, int reasonId, int reasonItemId = 0)
    {
        // Store old values first for logging and tracking
        RelationType oldRelationType = rInfo.RelationType;
        int oldRelationLevel = rInfo.RelationLevel;
        int oldFlag = 0, newFlag = 0;

        // The record takes the new type and level before the max-reached check, which reads the
        // new level.
        rInfo.RelationType = rLevel.Type;
        rInfo.RelationLevel = rLevel.Level;

        // Reward Process
        if (isRelationLevelRewardEnable)
        {
            // Raises the max-reached value for the new type to at least the new level.
            // FriendMaxReached 2 with a new Friend level 3 becomes 3 and returns true; going back
            // to 3 later returns false. With rewards disabled both flags stay 0 and the result is
            // false.
            switch (rInfo.RelationType)
            {
                case RelationType.Friend:
                    oldFlag = rInfo.FriendMaxReached;
                    rInfo.FriendMaxReached = Mathf.Max(rInfo.FriendMaxReached, rInfo.RelationLevel);
                    newFlag = rInfo.FriendMaxReached;
                    break;
                case RelationType.Enemy:
                    oldFlag = rInfo.EnemyMaxReached;
                    rInfo.EnemyMaxReached = Mathf.Max(rInfo.EnemyMaxReached, rInfo.RelationLevel);
                    newFlag = rInfo.EnemyMaxReached;
                    break;
                case RelationType.Romance:
                    oldFlag = rInfo.RomanceMaxReached;
                    rInfo.RomanceMaxReached = Mathf.Max(rInfo.RomanceMaxReached, rInfo.RelationLevel);
                    newFlag = rInfo.RomanceMaxReached;
                    break;
            }
        }

        // Add log and track for LevelUp
        if (oldRelationType == rInfo.RelationType)
        {
            //level up
            SingletonComponent<LogManager>.Instance.logDiff(reasonId, rInfo.RelationType.GetLevelDiffType(), rInfo.RelationLevel - oldRelationLevel, rInfo.RelationLevel, LevelManager.GetCurrentLevel(), reasonItemId, null, 0, string.Empty, LogPriority.LP_Medium);
        }
        else
        {
            // A type change is logged as the old type dropping to 0 and the new type rising from
            // 0, and it also reports a relation-count task input.
            SingletonComponent<LogManager>.Instance.logDiff(reasonId, oldRelationType.GetLevelDiffType(), -oldRelationLevel, 0, LevelManager.GetCurrentLevel(), reasonItemId, null, 0, string.Empty, LogPriority.LP_Medium);
            SingletonComponent<LogManager>.Instance.logDiff(reasonId, rInfo.RelationType.GetLevelDiffType(), rInfo.RelationLevel, rInfo.RelationLevel, LevelManager.GetCurrentLevel(), reasonItemId, null, 0, string.Empty, LogPriority.LP_Medium);

            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.TT_RelationLevelCount, new string[] { "RelationType", rInfo.RelationType.ToString() });
        }

        SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.TT_Relation, new string[] { });

        // True only when a max-reached value grew, which CheckRelationLevelUp uses as "first time
        // at this level".
        return (oldFlag != newFlag);
    }

    private void FinishInitialization(bool isDataExists)
    {
        // Marks the manager ready whether or not the rewarded-visit list loaded.
        SetManagerReady();

        if (isDataExists)
        {
            RefreshVisitRewardPeriod();
            // Invoke finds the method by its name string, so renaming ResetVisitRewardPeriod means
            // changing this string and the one in that method.
            Invoke("ResetVisitRewardPeriod", visitRewardPeriodTotalSeconds);
        }

        SingletonComponent<LogManager>.Instance.log("Initialization Finished", LogPriority.LP_Low, "VisitManager", "FinishInitialization", null);
    }

    private void RefreshVisitRewardPeriod()
    {
        DateTime tomorrow = DateTime.Today.AddDays(1);
        // Measures from the server's current time to the next local midnight; a server time of
        // 22:30 gives 5400 seconds.
        visitRewardPeriodTotalSeconds = (long)(tomorrow - Timestamp.GetServerDateTime()).TotalSeconds;
    }

    private void ResetVisitRewardPeriod()
    {
        RefreshVisitRewardPeriod();

        // Clears the rewarded-visit list, then schedules itself again, which keeps one reset
        // running per day.
        visitFriendInfoCollection.ResetData();

        Invoke("ResetVisitRewardPeriod", visitRewardPeriodTotalSeconds);
    }

    private void SyncFluxData()
    {
        RefreshVisitRewardPeriod();
        // Recomputes the remaining period so the collection is sent with the seconds left until
        // the next reset.
        visitSyncer.SetAsync(visitFriendInfoCollection,
            visitRewardPeriodTotalSeconds,
            (res) =>
            {
                SingletonComponent<LogManager>.Instance.log("Visit Syncer SetAsync", LogPriority.LP_Low, "VisitManager", "FinishInitialization", null);
            });
    }

    public void LoadFluxData()
    {
        FluxRelationInfosData relationInfosData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxRelationInfosData>("RelationInfos");
        // With no stored data the current dictionary is kept; otherwise it is cleared and rebuilt
        // from storage.
        if (relationInfosData != null)
        {
            friendRelations.Clear();
            string key;
            foreach (var relationInfo in relationInfosData.RelationInfoDict)
            {
                try
                {
                    // The stored key gets "." and the app id appended; SaveFluxData strips that
                    // part off again.
                    key = FluxUtils.stringArrayToString(new string[] { relationInfo.Key, ".", SingletonComponent<FluxManager>.Instance.client.config.appId });

                    RelationInfo info = new RelationInfo();
                    info.RelationType = Util.ParseEnum<RelationType>(relationInfo.Value.RelationType);
                    info.RelationLevel = relationInfo.Value.RelationLevel;
                    info.FriendPoint = relationInfo.Value.FriendPoint;
                    info.EnemyPoint = relationInfo.Value.EnemyPoint;
                    info.RomancePoint = relationInfo.Value.RomancePoint;
                    info.FriendMaxReached = relationInfo.Value.FriendMaxReached;
                    info.EnemyMaxReached = relationInfo.Value.EnemyMaxReached;
                    info.RomanceMaxReached = relationInfo.Value.RomanceMaxReached;

                    friendRelations.Add(key, info);
                }
                catch (Exception)
                {
                    SingletonComponent<LogManager>.Instance.logError("RelationInfo is corrupted", LogPriority.LP_High, "VisitManager", "LoadFluxData", null);
                }
            }
            
            SingletonComponent<LogManager>.Instance.log("FluxData is loaded", LogPriority.LP_Low, "VisitManager", "LoadFluxData", null);
        }
    }

    public void SaveFluxData()
    {
      FluxRelationInfosData relationInfosData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxRelationInfosData>("RelationInfos");
      if (relationInfosData != null)
      {
        // The stored dictionary is emptied and fully rewritten, so records removed from
        // friendRelations disappear from storage.
        relationInfosData.RelationInfoDict.Clear();
        string key = null;
        foreach (var relationInfo in friendRelations)
        {
          try
          {
            // Keeps only the text before the first '.'; two keys with the same prefix would make
            // the second Add throw, and that entry is then logged and skipped.
            key = relationInfo.Key.Split('.')[0];
            RelationLevel relationLevel = GetCurrentRelationLevel(relationInfo.Key);
            if (relationLevel == null)
            {
              SingletonComponent<LogManager>.Instance.logError("RelationLevel is null", LogPriority.LP_Low, "VisitManager", "SaveFluxData", null);
            }
            FluxRelationInfoData infoData = new FluxRelationInfoData();
            // Type and level are recomputed from the points rather than copied from the record; no
            // level is stored as Acquiantance at level 0.
            infoData.RelationType = relationLevel != null ? relationLevel.Type.ToString() : RelationType.Acquiantance.ToString();
            infoData.RelationLevel = relationLevel != null ? relationLevel.Level : 0;
            infoData.FriendPoint = relationInfo.Value.FriendPoint;
            infoData.EnemyPoint = relationInfo.Value.EnemyPoint;
            infoData.RomancePoint = relationInfo.Value.RomancePoint;
            infoData.FriendMaxReached = relationInfo.Value.FriendMaxReached;
            infoData.EnemyMaxReached = relationInfo.Value.EnemyMaxReached;
            infoData.RomanceMaxReached = relationInfo.Value.RomanceMaxReached;

            relationInfosData.RelationInfoDict.Add(key, infoData);
          }
          catch (Exception)
          {
            SingletonComponent<LogManager>.Instance.logError("RelationInfo is corrupted", LogPriority.LP_High, "VisitManager", "SaveFluxData", null);
          }
        }
        SingletonComponent<DataManager>.Instance.SyncFluxData("RelationInfos", relationInfosData);
        SingletonComponent<LogManager>.Instance.log("FluxData Save", LogPriority.LP_Low, "VisitManager", "SaveFluxData", null);
      }
    }

    private bool CheckFluxData(FluxRoomData roomData)
    {
        bool isValid = true;
        // The room is invalid if its width is not positive, or if either tile id is not positive
        // or is not found in the tiled item collection.
        if (roomData.Width <= 0
            || roomData.FloorTileId <= 0 || StorageManager.Instance.tiledItemCollection.GetTiledItemById(roomData.FloorTileId) == null
            || roomData.WallTileId <= 0 || StorageManager.Instance.tiledItemCollection.GetTiledItemById(roomData.WallTileId) == null
            )
        {
            isValid = false;
        }
        return isValid;
    }
    #endregion

    #region ManagerBase Methods
    public override void CancelSubscription()
    {
        // Unregisters only while FriendManager is active; Subscribe registers under the same
        // check.
        if (FriendManager.IsManagerActive())
        {
            FriendManager.Instance.RemoveDelegate(this);
        }
    }

    public void FriendAdded(FriendInfo friendInfo)
    {
        if (friendInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("friendInfo cannot be null", LogPriority.LP_Low, null, null, null);
            return;
        }

        // Creates a record for the new friend if none exists; no save is made here.
        GetFriendRelationInfo(friendInfo.Id, true);
    }

    public void FriendRemoved(FriendInfo friendInfo)
    {
        if (friendInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("friendInfo cannot be null", LogPriority.LP_Low, null, null, null);
            return;
        }

        // Removes the friend's record and saves at once.
        RemoveFriendRelationInfo(friendInfo.Id);
    }

    public override void Subscribe()
    {
        if (FriendManager.IsManagerActive())
        {
            FriendManager.Instance.AddDelegate(this);
        }
    }
    #endregion
}
