/*
 * Loads the NPC, quest giver, custom character and celebrity collections, restores saved celebrity
 * unlocks, and registers NPC friends and celebrities as accepted friends. InitializeManager starts
 * four asynchronous loads and waits for all their callbacks. It then loads saved data, waits for
 * the wardrobe manager and only after that marks itself ready. Quest giver characters are built on
 * demand, cached by id, kept across scenes, shown under a parent by AddQuestGiver and hidden by
 * ReleaseQuestGiver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FluxCore;
using com.calnero.quests;




public sealed class CustomEvlevoManager : ManagerBase<CustomEvlevoManager>
{
    public CustomEvlevoCollection customEvlevoCollection;
    public NpcCollection npcCollection;
    public QuestGiverCollection questGiverCollection;
    public CelebrityCollection celebrityCollection;

    /// <summary>
    /// Set only by LoadFluxData, and only when saved celebrity data exists.
    /// </summary>
    public ActiveCelebrityCollection activeCelebrityCollection;


    /// <summary>
    /// Quest giver objects keyed by id. ReleaseQuestGiver hides entries without removing them, and
    /// OnDestroy destroys them all.
    /// </summary>
    public Dictionary<int, GameObject> questGiverDict = new Dictionary<int, GameObject>();

    private List<string> customfriendList = new List<string>();
    public List<string> CustomfriendList { get => customfriendList; }


    #region MonoBehaviour Functions
    private void Start()
    {
        Init();
    }
    #endregion

    #region Custom Functions


    public bool IsCustomEvlevo(string playerId)
    {
        // Needs both collections to be loaded by InitializeManager first.
        return npcCollection.IsNpc(playerId) || celebrityCollection.IsCelebrity(playerId);
    }

    public string GetCustomEvlevoName(string playerId)
    {
        string ret = null;
        var npc = npcCollection.FindNpcWithFluxId(playerId);
        // An NPC match wins. Celebrities are checked only when no NPC has the id, and null is
        // returned when neither matches.
        if (npc == null)
        {
            var celebrity = celebrityCollection.GetCelebrity(playerId);

            if (celebrity != null)
            {
                ret = celebrity.Name;
            }
        }
        else
        {
            ret = npc.Name;
        }

        return ret;
    }

    public override IEnumerator InitializeManager()
    {
        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<QuestGiverCollection>("QuestGivers", (loadedQuestGivers) =>
        {
            this.questGiverCollection = loadedQuestGivers;
            // Each callback increments the shared counter, and the wait below needs all four loads
            // to have reported.
            initializedBundleCounter++;
        });


        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<NpcCollection>("NPCs", (loadedNpcCollection) =>
        {
            this.npcCollection = loadedNpcCollection;
            initializedBundleCounter++;
        });


        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<CustomEvlevoCollection>("CustomPockies", (loadedCustomEvlevoCollection) =>
        {
            this.customEvlevoCollection = loadedCustomEvlevoCollection;
            initializedBundleCounter++;
        });


        SingletonComponent<AssetBundleManager>.Instance.LoadCollectionAsyncFromXml<CelebrityCollection>("Celebrities", (loadedCelebrityCollection) =>
        {
            this.celebrityCollection = loadedCelebrityCollection;
            initializedBundleCounter++;
        });


        // Resumes only when the count reaches 4, one per load above.
        yield return new WaitUntil(() => initializedBundleCounter == 4);

        // Saved unlocks are read only after the collections exist.
        LoadFluxData();

        // InitializeQuestGiver reads customizable items from the wardrobe manager, which must be
        // active before the code continues.
        yield return ManagerBase<WardrobeManager>.WaitForActivation();

        customfriendList = new List<string>();

        // initialize friend list
        customfriendList.AddRange(npcCollection.NpcList.FindAll(n => n.Type == NpcType.Friend && !string.IsNullOrEmpty(n.PlayerId)).ConvertAll(c => c.PlayerId));
        // Celebrities need only a non-empty player id, while NPCs must also be of Friend type.
        customfriendList.AddRange(celebrityCollection.Celebrities.FindAll(c => !string.IsNullOrEmpty(c.PlayerId)).ConvertAll(c => c.PlayerId));

        AddCustomFriends(customfriendList);

        // Sorts celebrities by Order in ascending order, so later readers see them in that order.
        celebrityCollection.Celebrities.Sort((Celebrity x, Celebrity y) =>
        {
            return x.Order.CompareTo(y.Order);
        });

        SetManagerReady();

        LogManager.Instance.log(FluxUtils.stringArrayToString(npcCollection.NpcList.Count.ToString(), " NPC Loaded"), LogPriority.Normal, "CharacterManager", "InitializeManager");
        LogManager.Instance.log(FluxUtils.stringArrayToString(questGiverCollection.QuestGiverList.Count.ToString(), " QuestGiver Loaded"), LogPriority.Normal, "CharacterManager", "InitializeManager");
        LogManager.Instance.log(FluxUtils.stringArrayToString(customEvlevoCollection.CustomEvlevoList.Count.ToString()," CustomEvlevo Loaded"), LogPriority.Normal, "CharacterManager", "InitializeManager");
    }

    public override void InitializeRequiredBundles()
    {
        // Registers these three bundle names as prioritized.
        prioritizedBundles.Add("CustomPockies");
        prioritizedBundles.Add("NPCs");
        prioritizedBundles.Add("Celebrities");
    }

    public override void Save()
    {
        // Does nothing until the manager is ready, so saving waits for LoadFluxData to have run.
        if (!IsReady())
        {
            return;
        }

        SaveFluxData();
    }

    void AddCustomFriends(List<string> playerIdList)
    {
        // Requests "Common" data for every id. In the callback, each returned user is added as an
        // already accepted friend, and ids with no returned entry are skipped.
        SingletonComponent<CommunityManager>.Instance.GetMembersData(playerIdList, new List<string> { "Common" }, delegate (System.Collections.Generic.Dictionary<string, FluxUserData> dict)
        {
            foreach (KeyValuePair<string, FluxUserData> entry in dict)
            {
                SingletonComponent<FluxCore.Social.FriendManager>.Instance.AddFriend(entry.Key, entry.Value.GetUserData<FluxCommonData>("Common"), null, FluxCore.Social.FriendState.Accepted, true);
            }
        });
    }

    public IEnumerator AddQuestGiver(QuestGiverInfo questGiverInfo, Transform parent)
    {
        if (questGiverInfo != null)
        {
            GameObject questGiverGO = null;
            // Builds the character only when it isn't cached. The callback's result is overwritten
            // by the dictionary lookup below.
            if (!questGiverDict.ContainsKey(questGiverInfo.Id))
                yield return InitializeQuestGiver(questGiverCollection.GetQuestGiver(questGiverInfo.Id), (qg) => questGiverGO = qg);
            // Rechecked after generation; if the id still isn't cached, nothing is shown.
            if (questGiverDict.ContainsKey(questGiverInfo.Id))
            {
                var animName = questGiverInfo.AnimName;

                questGiverGO = questGiverDict[questGiverInfo.Id];
                questGiverGO.transform.parent = parent;
                questGiverGO.transform.localPosition = Vector3.zero;

                // Looks at a point 10 units toward negative world z from its own position, so it
                // faces that direction whatever its parent.
                questGiverGO.transform.LookAt(new Vector3(questGiverGO.transform.position.x, questGiverGO.transform.position.y, questGiverGO.transform.position.z - 10));
                NGUITools.SetLayer(questGiverGO, LayerMask.NameToLayer("NGUI"));

                questGiverGO.GetComponent<DynamicAnimationController>().PlayAnimation(animName);
                // The object is activated only after the frame ends, once the animation has been
                // started.
                yield return new WaitForEndOfFrame();
                questGiverGO.SetActive(true);


            }
        }
    }

    public void ReleaseQuestGiver(QuestGiverInfo qInfo)
    {
        if (qInfo != null && questGiverDict.ContainsKey(qInfo.Id))
        {
            // Hidden and detached but kept in the cache. The 180° turn around Y is applied after
            // the transform reset.
            var go = questGiverDict[qInfo.Id];
            go.SetActive(false);
            go.transform.SetParent(null);
            go.ResetLocalTransform();
            go.transform.Rotate(new Vector3(0, 180.0f, 0));
        }
    }


    IEnumerator PrepareQuestGivers()
    {
        // Builds quest givers one after another, then polls every 0.2 seconds until every id
        // appears in the cache.
        foreach (var qGiver in questGiverCollection.QuestGiverList)
        {
            yield return StartCoroutine(InitializeQuestGiver(qGiver)); // wait until qg is instantiated
        }

        while (true)
        {
            bool isFinished = true;
            foreach (var qGiver in questGiverCollection.QuestGiverList)
            {
                if (!questGiverDict.ContainsKey(qGiver.Id))
                    isFinished = false;
            }

            if (isFinished)
                break;
            else
                yield return new WaitForSeconds(0.2f);
        }
    }

    public IEnumerator InitializeQuestGiver(QuestGiver qGiver, System.Action<GameObject> callback = null)
    {
        var customList = new List<CustomizableItem>();

        // The validated list replaces the quest giver's own list. Ids the wardrobe can't resolve
        // are skipped below.
        qGiver.CustomizableItems = CharacterValidator.ValidateCustomItemList(qGiver.CustomizableItems);

        foreach (var customId in qGiver.CustomizableItems)
        {
            var customItem = ManagerBase<WardrobeManager>.Instance.GetCustomizableItem<CustomizableItem>(customId);

            if (customItem != null)
                customList.Add(customItem);
        }

        yield return ManagerBase<CharacterManager>.Instance.GenerateCustomEvlevo(customList, false, delegate (GameObject questGiverGO)
        {
            // New characters are moved to y = -1000 and survive scene loads.
            questGiverGO.transform.SetPositionY(-1000);
            questGiverGO.name = "QuestGiver_" + qGiver.Id;
            DontDestroyOnLoad(questGiverGO);
            // Add throws for an id that is already cached, so callers check questGiverDict first,
            // as AddQuestGiver does.
            questGiverDict.Add(qGiver.Id, questGiverGO);
            if (callback != null)
                callback(questGiverDict[qGiver.Id]);
            else
                StartCoroutine(DeactivateObject(questGiverGO));
        });
    }

    IEnumerator DeactivateObject(GameObject go){
        yield return new WaitForEndOfFrame();
        go.SetActive(false);
    }

    override protected void OnDestroy()
    {
        // Quest givers outlive scenes through DontDestroyOnLoad, so they are destroyed here along
        // with the manager.
        foreach (var queGiverGo in questGiverDict)
        {
            DestroyImmediate(queGiverGo.Value);
        }
        base.OnDestroy();
    }

    public void UnlockCelebrity(int celebrityId)
    {
        activeCelebrityCollection.UnlockCelebrity(celebrityId);
        // Saves right after each unlock; Save does nothing until the manager is ready.
        Save();
    }

    #region FLUX DATA
    public void SaveFluxData(bool isImmediate = false)
    {
        var celebrityData = FluxCore.SingletonComponent<FluxCore.DataGenerator.DataManager>.Instance.GetFluxData<FluxCelebrityData>("Celebrity");

        if (celebrityData != null)
        {
            // Adds each unlocked id as a string key with the value "True". Existing keys are left
            // as they are, and this method removes none.
            foreach (var celebrity in activeCelebrityCollection.UnlockedCelebrities)
            {
                var sCelebrity = celebrity.ToString();
                if (!celebrityData.UnlockedCelebrityList.ContainsKey(sCelebrity))
                    celebrityData.UnlockedCelebrityList.Add(sCelebrity, true.ToString());

            }
            // The sync happens only when the data store returns celebrity data.
            FluxCore.SingletonComponent<FluxCore.DataGenerator.DataManager>.Instance.SyncFluxData("Celebrity", celebrityData, isImmediate);
            LogManager.Instance.log("FluxData Saved", LogPriority.Normal, "CustomEvlevoManager", "SaveFluxData");
        }
    }
    public void LoadFluxData()
    {
        var celebrityData = FluxCore.SingletonComponent<FluxCore.DataGenerator.DataManager>.Instance.GetFluxData<FluxCelebrityData>("Celebrity");

        if (celebrityData != null)
        {
            // A fresh collection replaces the old one only when saved data exists.
            activeCelebrityCollection = new ActiveCelebrityCollection();
            foreach (KeyValuePair<string, string> entry in celebrityData.UnlockedCelebrityList)
            {
                // Convert.ToBoolean reads back the "True" strings that SaveFluxData writes. Keys
                // are parsed as int celebrity ids.
                if ((System.Convert.ToBoolean(entry.Value)))
                {
                    activeCelebrityCollection.UnlockCelebrity(int.Parse(entry.Key));
                }
            }

            LogManager.Instance.log("FluxData is loaded", LogPriority.Normal, "CustomPocieManager", "LoadFluxData");
        }
    }
    #endregion
    #endregion
}
