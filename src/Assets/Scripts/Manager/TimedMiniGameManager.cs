/*
 * Keeps one MiniGameMeta per Minigame value and fills four of them from XML settings that load
 * asynchronously in InitializeManager, raising MiniGameReady as each one arrives. Before a game
 * starts, callers use IsPlayable, which combines the energy check with the critical-need check,
 * and LoadMiniGame switches scenes only for a loaded, playable game. SetActiveMiniGame stores the
 * current game, gateway and meta in static properties, and GiveReward reads them for task tracing.
 * ClearActiveMeta resets these properties to None and drops queued minigame pop-ups. UseEnergyCost
 * charges energy and applies need effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using FluxCore;
using Evlevo.MiniGames;
using MiniGames;
using MiniGames.WheelOfFortune;
using com.calnero.managers.rewardManager;
using com.calnero.xml;
using com.calnero.requirements;
using com.calnero.tracer;

public class MiniGameManager : ManagerBase<MiniGameManager> {
    /// <summary>
    /// Raised once for each SetMeta call; subscribers join and leave through AddDelegate and
    /// RemoveDelegate.
    /// </summary>
    public event System.Action<Minigame> MiniGameReady;
    /// <summary>
    /// Null until InitializeManager runs; after that it holds an entry for every enum value,
    /// including None, so indexer lookups by any Minigame succeed.
    /// </summary>
    public Dictionary<Minigame, MiniGameMeta> Metas { get; private set; }

    /// <summary>
    /// Static so any code can read the current game; after ClearActiveMeta these hold the None
    /// meta, Minigame.None and a null gateway.
    /// </summary>
    public static MiniGameMeta ActiveGameMeta { get; private set; }
    public static Minigame ActiveGameName { get; private set; }
    public static IMiniGameGateway ActiveGateway { get; private set; }

    private void BroadcastReadyEvent(Minigame name) {
        if(MiniGameReady != null) {
            MiniGameReady(name);
        }
    }

    /// <summary>
    /// Metas must already exist; energyCost falls back to 0 when the setting has no PlayCost, and
    /// the game is marked loaded before listeners are told.
    /// </summary>
    private void SetMeta(Minigame name, IMiniGameSetting setting, SkillType type, ScreenOrientation orientation = ScreenOrientation.LandscapeLeft) {
        Metas[name].setting = setting;
        Metas[name].isLoaded = true;
        Metas[name].energyCost = setting.PlayCost != null ? setting.PlayCost.EnergyCost : 0;
        Metas[name].skillType = type;
        Metas[name].orientation = orientation;

        BroadcastReadyEvent(name);
    }

    public void AddDelegate(IMiniGameSubscriber subscriber) {
        if(subscriber != null) MiniGameReady += subscriber.MiniGameReady;
    }

    public bool CheckNeedRequirements(Minigame name, bool showOffer) {
        // With no PlayCost the list is empty, so every critical need counts as blocking.
        List<NeedParameter> allNeedParameters = Metas[name].setting.PlayCost != null ? Metas[name].setting.PlayCost.NeedParameters : new List<NeedParameter>();
        List<int> criticalNeeds = ManagerBase<NeedManager>.Instance.GetCriticalNeeds()
            .Select(criticalNeed => new { 
                id = criticalNeed.Id, 
                param = allNeedParameters.Find(n => n.Id == criticalNeed.Id)
            }).Where(n => {
                // A critical need blocks play unless the game's cost has a parameter for it with
                // positive Impact; e.g. critical ids 1 and 2 with a parameter for id 1 at Impact 5
                // leaves only id 2, so the method returns false.
                return n.param == null || n.param.Impact <= 0;
            }).Select(n => n.id).ToList();
        
        if(criticalNeeds.Count > 0)
        {
            if(showOffer)
            {
                // The offer receives only the blocking need ids.
                BoosterOfferPopUp.CreateNeedOffer(criticalNeeds);
            }
            return false;
        }

        return true;
    }

    public void ClearActiveMeta() {
        // The lookup works because InitializeManager also created a meta for Minigame.None.
        SetActiveMiniGame(Minigame.None, null);

        // Queued pop-ups are matched by exact PopUpName against these names.
        List<string> mgPopUps = new List<string>() { "MgEndGameMenu", "MgMenuPopUp", "MgReplayPopUp", "MgTutorialPopUp", "MgQuitPopUp", "MgNeedLowPopUp" };
        ManagerBase<PopUpManager>.Instance.DeleteFromQueue(meta => mgPopUps.Contains(meta.PopUpName));
    }

    public List<MiniGameMeta> GetMiniGameMeta(SkillType skillType) {
        return Metas.Values.Where(meta => meta.skillType == skillType).ToList();
    }

    /// <summary>
    /// The `as` cast yields null if the stored setting is of another type or was never loaded.
    /// </summary>
    public T GetSettings<T>(Minigame name) where T : class, IMiniGameSetting, new() {
        return Metas[name].setting as T;
    }

    public void GiveReward(RewardData reward) {
        RewardManager.Instance.SubmitReward(reward, MiniGameLogHelper.GetReasonCode("COMPLETE_REWARD_CLAIM"));
        // Only coin rewards are traced, and the source name comes from the static ActiveGameName
        // set by SetActiveMiniGame.
        if(reward.Type == (int)RewardType.Coin)
        {
            TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.GameGainCoin,
                    new string[]
                    {
                        "Target", reward.Value.ToString(), "SourceName", ActiveGameName.GetKey()
                    });
        }
    }

    public bool IsPlayable(Minigame name, bool showOffer = true) {
        // The && short-circuits, so when energy fails the need check and its offer pop-up are
        // skipped.
        return ManagerBase<ScoreManager>.Instance.CheckEnergyRequirement(Metas[name].energyCost, false, showOffer) 
            && CheckNeedRequirements(name, showOffer);
    }

    public void LoadMiniGame(Minigame name) {
        if(Metas[name].isLoaded && IsPlayable(name)) {
            TraceService.Instance.Trace(TraceableActionTypes.TraceableMinigameLoadMinigame, new string[] { "MiniGameName", name.ToString() });
            // WheelOfFortune and None have no case, so for them the trace is written but no scene
            // loads.
            switch(name) {
                case Minigame.BasketBall:
                    // BasketBall uses the portrait loading screen, which matches the Portrait
                    // orientation given to its meta in InitializeManager.
                    ManagerBase<GameManager>.Instance.LoadNextScene("BasketBall", true, "PortraitLoading");
                    break;
                case Minigame.FruitCutter:
                    ManagerBase<GameManager>.Instance.LoadNextScene("FruitCutter", true, "DefaultLoading");
                    break;  
                case Minigame.PianoTile:
                    ManagerBase<GameManager>.Instance.LoadNextScene("PianoTile", true, "DefaultLoading");
                    break;
            }
            // Turns off automatic removal of the current loading screen when one exists.
            if (LoadingScreenUI.currentLoading != null)
            LoadingScreenUI.currentLoading.AutoRemoveLoading = false;
        }
    }

    public void RemoveDelegate(IMiniGameSubscriber subscriber) {
        if(subscriber != null) MiniGameReady -= subscriber.MiniGameReady;
    }

    public void ReturnToHouse() {
        ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty);
    }

    public RewardData SelectRewardFromDrop(List<Drop> drops) {
        // An empty drop list logs an error and returns null.
        if(drops.Count == 0) {
            Debug.LogError("Possible drops must be >= 1");
            return null;
        }

        // Returns on the first drop that GetLuckyDrops(1) yields, as one Collectible with the
        // drop's id; if it yields nothing, the method returns null.
        foreach(Drop item in drops.GetLuckyDrops(1))
        {
            return new RewardData((int)RewardType.Collectible, item.Id, 1);
        }

        return null;
    }

    public void SetActiveMiniGame(Minigame name, IMiniGameGateway gateway) {
        ActiveGateway = gateway;
        ActiveGameMeta = Metas[name];
        ActiveGameName = name;
    }

    public bool UseEnergyCost(Minigame name, int reasonId, int reasonItemId = 0) {
        // Nothing changes when this check fails; on success, needs are applied only when PlayCost
        // exists, and then energy drops by the same cost the check used.
        if(ManagerBase<ScoreManager>.Instance.CheckEnergyRequirement(Metas[name].energyCost, true, false)) {
            if(Metas[name].setting.PlayCost != null) Metas[name].setting.PlayCost.NeedParameters.AffectNeeds(reasonId, reasonItemId);
            ManagerBase<ScoreManager>.Instance.DecreaseScore(ScoreType.Energy, Metas[name].energyCost, reasonId, reasonItemId);
            TaskTraceService.Instance.DataInputForActiveTask(TaskTypes.GameSpendEnergy,
                    new string[]
                    {
                        "MiniGameName", name.GetKey(), "Target", Metas[name].energyCost.ToString()
                    });
            return true;
        }
        return false;
    }

    private void Start() {
        Init();
    }

    public override IEnumerator InitializeManager() {
        // Every enum value gets a meta, but values without a settings load below keep isLoaded
        // false.
        this.Metas = new Dictionary<Minigame, MiniGameMeta>();
        foreach(Minigame name in Enum.GetValues(typeof(Minigame))) {
            this.Metas.Add(name, new MiniGameMeta(name));
        }

        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<CutterSetting>("CutterSetting", setting => {
            // Rewards are sorted once here, before the setting is stored, for the three games with
            // reward lists.
            setting.MiniGameRewards.Sort();
            SetMeta(Minigame.FruitCutter, setting, setting.MiniGameSkill, ScreenOrientation.LandscapeLeft);
            initializedBundleCounter++;
        }, false, XmlSourceType.Local);

        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<BasketSetting>("BasketSetting", setting => {
            setting.MiniGameRewards.Sort();
            SetMeta(Minigame.BasketBall, setting, setting.MiniGameSkill, ScreenOrientation.Portrait);
            initializedBundleCounter++;
        }, false, XmlSourceType.Local);

        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<PianoTileSetting>("PianoTileSetting", setting => {
            setting.MiniGameRewards.Sort();
            SetMeta(Minigame.PianoTile, setting, setting.MiniGameSkill, ScreenOrientation.LandscapeLeft);
            initializedBundleCounter++;
        }, false, XmlSourceType.Local);

        // Spin settings have no reward list to sort here.
        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<SpinSettingGroup>("SpinSettings", setting => {
            SetMeta(Minigame.WheelOfFortune, setting, setting.MiniGameSkill, ScreenOrientation.LandscapeLeft);
            initializedBundleCounter++;
        }, false, XmlSourceType.Local);

        // Waits for all four callbacks; adding or removing a load above requires changing this
        // count.
        yield return new WaitUntil(() => initializedBundleCounter == 4);

        SetManagerReady();
    }

    public override void InitializeRequiredBundles() {
        // These names match the four XML loads in InitializeManager.
        this.prioritizedBundles.Add("CutterSetting");
        this.prioritizedBundles.Add("BasketSetting");
        this.prioritizedBundles.Add("PianoTileSetting");
        this.prioritizedBundles.Add("SpinSettings");
    }
}

public class MiniGameMeta {
    public Minigame selfName;
    public bool isLoaded;

    public IMiniGameSetting setting;
    public int energyCost;
    public SkillType skillType;

    public ScreenOrientation orientation;

    public MiniGameMeta() {
        selfName = Minigame.None;
        isLoaded = false;
        setting = null;
        energyCost = 0;
        skillType = SkillType.MemorySpeed;
    }

    /// <summary>
    /// Other fields keep language defaults: isLoaded false, setting null, energyCost 0, and
    /// skillType the enum's default value, which may not be the MemorySpeed set by the
    /// parameterless constructor.
    /// </summary>
    public MiniGameMeta(Minigame name) {
        this.selfName = name;
    }
}

public class MiniGameRequirements
{
    /// <summary>
    /// Each MiniGameRequirement element becomes one array entry, naming a game and its list of
    /// Requirement items.
    /// </summary>
    [XmlElement("MiniGameRequirement")]
    public MiniGameRequirement[] minigameRequirements { get; set; }
}

public class MiniGameRequirement
{
    [XmlElement("Name")]
    public Minigame Name { get; set; }
    [XmlArray("Requirements"), XmlArrayItem("Requirement")]
    public List<Requirement> Requirements { get; set; }
}
