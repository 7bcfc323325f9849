using System.Collections.Generic;
using com.calnero.managers.rewardManager;
using UnityEngine;
using Xunit;

// The needs and skills jobs, tried on a booted game through the first commit's own calls.
public class NeedSkillJobTests
{
    private const int CollectionCardUse = 2403030;

    public NeedSkillJobTests()
    {
        GameStart.Boot(GameStart.NewDataFolder());
    }

    private static void RunSeconds(float seconds, float step = 10f)
    {
        EngineLoop.FrameStep = step;
        try
        {
            EngineLoop.RunFrames(Mathf.CeilToInt(seconds / step));
        }
        finally
        {
            EngineLoop.FrameStep = 1f / 30f;
        }
    }

    // What the decoration shop's reward does: the decoration goes to storage and is owned, which makes it a skill item.
    private static ActiveSkillItem OwnDecoration(int decorationId)
    {
        RewardManager.Instance.CommitRewards(new List<RewardData> { new RewardData((int)RewardType.Decoration, decorationId, 1) }, 0, 0);
        return SkillManager.Instance.GetActiveSkillItemsByDecorationId(decorationId);
    }

    // One use of a skill item as SkillItemController.ApplyInteractionResult does it: its action rewards are committed
    // when their drops are made (UIDropFactory.Create), then the skill manager counts the use.
    private static void UseSkillItem(ActiveSkillItem item)
    {
        foreach (RewardData reward in item.GetCurrentMastery().ActionRewards)
        {
            RewardManager.Instance.CommitReward(reward, (int)LogAction.SkillInteractionComplete, item.DecorationId, true);
        }
        SkillManager.Instance.UseSkillItem(item);
    }

    [Fact]
    public void TheGameStartsTheHouseCharacterNeedSkillIdleRequestAndTutorialManagers()
    {
        Assert.True(HouseManager.IsManagerActiveAndReady());
        Assert.True(CharacterManager.IsManagerActiveAndReady());
        Assert.True(NeedManager.IsManagerActiveAndReady());
        Assert.True(SkillManager.IsManagerActiveAndReady());
        Assert.True(IdleRequestManager.Instance.IsReady());
        Assert.True(TutorialManager.Instance.IsReady());
    }

    // Nothing in InitializeManagers starts the farm: the farm scene's FarmSceneLoader does, by asking for the manager.
    [Fact]
    public void TheFarmManagerAskedForAsTheFarmSceneDoesBecomesReadyWithTheShippedFarmAndANewPlayersEmptyFarm()
    {
        FarmManager farm = ManagerBase<FarmManager>.Instance;

        Assert.True(EngineLoop.RunUntil(FarmManager.IsManagerActiveAndReady, 60));
        Assert.NotEmpty(farm.FarmEntityInstanceList);
        Assert.DoesNotContain(farm.FarmEntityInstanceList, farm.isUnlocked);
    }

    [Fact]
    public void NeedsFallOneAPeriodAtTheirCollectionsRate()
    {
        NeedManager needs = NeedManager.Instance;
        var before = new Dictionary<string, int>();
        foreach (string name in NeedManager.NeedList)
        {
            before[name] = needs.GetNeedDetails(name).CurrentValue;
        }

        RunSeconds(310f);

        foreach (string name in NeedManager.NeedList)
        {
            ActiveNeed need = needs.GetNeedDetails(name);
            Assert.Equal(before[name] - 310 / need.Need.ChangeFrequencyInSeconds, need.CurrentValue);
        }
    }

    [Fact]
    public void UsingAMuffinOrASmoothieFromTheCollectionFillsItsNeedOrEnergyAndSpendsIt()
    {
        CollectibleItemManager items = CollectibleItemManager.Instance;
        items.AddPlayerItemQuantityBy(6002, 1, 0);
        NeedManager.Instance.DecreaseNeed("Hunger", 50, 0);
        int hunger = NeedManager.Instance.GetNeedDetails("Hunger").CurrentValue;

        items.UseItem(items.GetItem(6002), false, CollectionCardUse, 6002);

        Assert.Equal(hunger + 40, NeedManager.Instance.GetNeedDetails("Hunger").CurrentValue);
        Assert.Equal(0, items.GetPlayerItemQuantity(6002));

        items.AddPlayerItemQuantityBy(6001, 1, 0);
        ScoreManager.Instance.DecreaseScore(ScoreType.Energy, 20, 0);
        int energy = ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue;
        items.UseItem(items.GetItem(6001), false, CollectionCardUse, 6001);
        Assert.Equal(energy + items.GetItem(6001).UseAction.Rewards[0].GetRealValue(), ScoreManager.Instance.GetScoreDetails(ScoreType.Energy).CurrentValue);
        Assert.Equal(0, items.GetPlayerItemQuantity(6001));
    }

    [Fact]
    public void UsingTheFridgeAddsCookingExperienceAndReachingTheTargetRaisesTheLevelWithItsRewards()
    {
        ActiveSkillItem fridge = OwnDecoration(4002);
        ActiveSkill cooking = SkillManager.Instance.GetSkillDetails(SkillType.COOKING);
        int coins = InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Coin);

        UseSkillItem(fridge);
        Assert.Equal(2, cooking.CurrentValue);
        Assert.Equal(1, cooking.CurrentLevel);

        for (int i = 0; i < 4; i++)
        {
            UseSkillItem(fridge);
        }
        Assert.Equal(10, cooking.CurrentValue);
        Assert.Equal(2, cooking.CurrentLevel);
        Assert.Equal(coins + 30, InventoryManager.Instance.GetCurrentCurrency(CurrencyTypes.Coin));
    }

    [Fact]
    public void ASkillItemRestsAfterItsMilestoneUsesUntilItsCooldownEnds()
    {
        ActiveSkillItem fridge = OwnDecoration(4002);

        UseSkillItem(fridge);
        UseSkillItem(fridge);
        Assert.True(fridge.IsUsable);
        UseSkillItem(fridge);
        Assert.False(fridge.IsUsable);
        Assert.Equal(1, fridge.Milestone);

        RunSeconds(310f);

        Assert.True(fridge.IsUsable);
    }

    [Fact]
    public void EveryShippedSkillItemIsAnInteractiveDecorationWithItsSkillsRequirementAndAnInteraction()
    {
        foreach (SkillType type in new[] { SkillType.COOKING, SkillType.Farming })
        {
            foreach (SkillItem item in SkillManager.Instance.GetSkillItems(type))
            {
                Decoration decoration = StorageManager.Instance.decorItemCollection.GetDecorationDetailsById(item.DecorationId);
                Assert.True(decoration.IsSkillItem());
                Assert.Equal(1, decoration.ItemInfo.GetRequiredSkill(type));
                Assert.NotNull(item.SegmentedAction);
            }
        }
    }

    [Fact]
    public void NeedsStayWithinZeroAndCapacityAndANeedBelowTheLowestLimitIsCritical()
    {
        NeedManager needs = NeedManager.Instance;

        needs.IncreaseNeed("Fun", 500, 0);
        Assert.True(needs.IsNeedFull("Fun"));
        Assert.Equal(100, needs.GetNeedDetails("Fun").CurrentValue);

        needs.DecreaseNeed("Rest", 500, 0);
        Assert.Equal(0, needs.GetNeedDetails("Rest").CurrentValue);
        Assert.True(needs.IsNeedInCriticalLevel("Rest"));
        Assert.Contains(needs.GetNeedDetails("Rest"), needs.GetCriticalNeeds());
        Assert.True(needs.HasCriticalNeed());
    }

    // The collection pop-up's CollectionController as its prefab holds it: the tab template (a type button whose two
    // faces have a localized label and an image), the grid of tabs and the panels.
    [Fact]
    public void TheCollectionPopUpBuildsTheBoostersTab()
    {
        var popUp = new GameObject("CollectionPopUp");
        popUp.SetActive(false);
        CollectionController collection = popUp.AddComponent<CollectionController>();
        collection.typeGrid = new GameObject("TypeGrid").AddComponent<UIGrid>();
        collection.typeGrid.transform.parent = popUp.transform;
        collection.panels = new GameObject("Panels");
        collection.panels.transform.parent = popUp.transform;
        collection.CollectionContentRootTemplate = new GameObject("CollectionContentRoot");
        collection.TypeButtonTemplate = new GameObject("TypeButton", typeof(TabButton));
        collection.TypeButtonTemplate.transform.parent = popUp.transform;
        TypeButtonController typeButton = collection.TypeButtonTemplate.AddComponent<TypeButtonController>();
        typeButton.selectedLabel = new GameObject("Selected", typeof(UILabel), typeof(LocalizedLabelUI)).GetComponent<UILabel>();
        typeButton.unselectedLabel = new GameObject("Unselected", typeof(UILabel), typeof(LocalizedLabelUI)).GetComponent<UILabel>();
        typeButton.selectedImage = typeButton.selectedLabel.gameObject.AddComponent<UISprite>();
        typeButton.unselectedImage = typeButton.unselectedLabel.gameObject.AddComponent<UISprite>();
        typeButton.selectedLabel.transform.parent = typeButton.unselectedLabel.transform.parent = collection.TypeButtonTemplate.transform;
        popUp.SetActive(true);
        EngineLoop.RunFrames(2);

        TypeButtonController tab = Assert.Single(collection.typeGrid.GetComponentsInChildren<TypeButtonController>());
        Assert.EndsWith("Boosters", tab.selectedLabel.text);
        Assert.EndsWith("Boosters", tab.unselectedLabel.text);
        // closed while the atlas manager its buttons release their sprites to is there
        Object.DestroyImmediate(popUp);
    }
}
