/*
 * Shows the level-complete or mid-level popup: Start reads the reached level from popUpData, fills
 * the level labels, loads rewards and unlocked items into the two loaders, and places a character
 * in the placeholder. Without PopUpData the popup logs an error and destroys itself before any
 * setup runs. The awesome button submits the reward of each child RewardUI and logs the action
 * before the close animation. The character's level-up animation starts only once a forward tween
 * finishes, and destroying the popup triggers a check for new asset bundles.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using com.calnero.managers.rewardManager;

public class LevelCompletePopUp : PopUpBase
{
    /// <summary>
    /// Start casts popUpData to this type, so callers must supply it with ReachedLevel set.
    /// </summary>
    new public class PopUpData : PopUpDataBase
    {
        public int ReachedLevel;
    }
    GameObject character;
    LevelInfo levelInfo;

    public bool isMidLevel = false;

    public LevelCompleteLoader ItemLoader;
    public LevelCompleteLoader RewardLoader;
    public UIButton awesomeButton;
    public UIToggle shareCheckBox;

    public UIWidget CharacterPlaceholder;

    public UILabel[] LevelLabels;
    public UILabel[] NextLevelLabels;

    protected override string onStartSoundFx
    {
        get { return (isMidLevel) ? "sfx_popup_midlevel_appear" : "sfx_popup_levelup_appear"; }
    }

    public void AwesomeButtonClicked()
    {
        // Disabling the button first keeps further clicks from submitting the rewards again while
        // the close animation runs.
        awesomeButton.GetComponent<UIButton>().enabled = false;
        var rewards = this.gameObject.GetComponentsInChildren<RewardUI>();
        foreach (var reward in rewards)
        {
            SingletonComponent<RewardManager>.Instance.SubmitReward(reward.rewardInfo, 101000, levelInfo.Id);
        }
        SingletonComponent<LogManager>.Instance.logAction(101010, levelInfo.Id);
        ClosePopUpAnimation();
    }

    public void CloseButtonClicked()
    {
        DestroyPopup();
    }

    public void TweenActionFinished()
    {
        // Only a forward-playing tween starts the character animation; any other direction returns
        // early.
        if (UITweener.current.direction != AnimationOrTween.Direction.Forward)
            return;

        if (character != null)
        {
            character.GetComponent<DynamicAnimationController>().PlayAnimations("popup_levelup", "popup_levelup_idle");
        }
    }

    private void LoadRewardAndUnlocks(int level = 0)
    {
        // Zero means the current level from LevelManager is used; Start always passes ReachedLevel
        // instead.
        if (level == 0)
            level = ManagerBase<LevelManager>.Instance.Level;

        RewardLoader.IsMidLevel = isMidLevel;
        
        if (isMidLevel)
        {
            // Mid-level uses the 50 percent reward entry and completion uses the 100 percent one;
            // a missing entry yields an empty list rather than null.
            LevelReward rewardsMidLevel = levelInfo.LevelRewardList.Find(r => r.Percentage == 50);
            if (rewardsMidLevel != null)
            {
                RewardLoader.Rewards = rewardsMidLevel.Rewards;
            }
            else
            {
                RewardLoader.Rewards = new List<RewardData>();
            }
        }
        else
        {
            LevelReward levelReward = levelInfo.LevelRewardList.Find(r => r.Percentage == 100);
            if (levelReward != null)
            {
                RewardLoader.Rewards = levelReward.Rewards;
            }
            else
            {
                RewardLoader.Rewards = new List<RewardData>();
            }
        }

        // Mid-level unlocks are looked up for the following level, e.g. reached level 7 queries
        // unlocks for level 8.
        if (isMidLevel)
            level += 1;

        // Configured for only new ones unlocked at that level
        ItemLoader.IsMidLevel = isMidLevel;
        ItemLoader.Decorations = ManagerBase<StorageManager>.Instance.GetUnlockedDecorationsForLevelLimit(level);
        ItemLoader.Dresses = ManagerBase<WardrobeManager>.Instance.GetUnlockedDressedForLevelLimit(level);
        ItemLoader.BodyParts = ManagerBase<WardrobeManager>.Instance.GetUnlockedBodyPartsForLevelLimit(level);
    }

    void Start ()
    {
        Init(); // BasePopup Init

        var settings = popUpData as PopUpData;
        if (settings == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Reached level must be defined", LogPriority.EXCEPTION, "LevelCompletePopUp", "Start");
            DestroyPopup();
            return;
        }

        EventDelegate.Add(awesomeButton.GetComponent<UIButton>().onClick, AwesomeButtonClicked);

        levelInfo = ManagerBase<LevelManager>.Instance.GetLevelInfo(settings.ReachedLevel);

        var prevLevelString = settings.ReachedLevel.ToString();
        // For example, ReachedLevel 5 puts "5" in LevelLabels and "6" in NextLevelLabels.
        var nextLevelString = (settings.ReachedLevel + 1).ToString();

        foreach (var label in LevelLabels)
        {
            label.text = prevLevelString;
        }
        foreach (var label in NextLevelLabels)
        {
            label.text = nextLevelString;
        }

		LoadRewardAndUnlocks(settings.ReachedLevel);

        // The share toggle is shown only when the "EnableWallpost" setting is true, which defaults
        // to false.
        shareCheckBox.gameObject.SetActive(ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableWallpost", false));
        
        if (CharacterPlaceholder != null)
        {
            character = GetCharacter();
            if (character != null)
            {
                Util.SetGameObjectToUi(character, CharacterPlaceholder);
                // Animations stay stopped here until TweenActionFinished plays them after the
                // opening tween.
                character.GetComponent<DynamicAnimationController>().StopAllAnimations(false);
            }
        }
	}

    public override void DestroyPopup()
    {
        base.DestroyPopup();

        // Check after popup is closed.
        SingletonComponent<AssetBundleManager>.Instance.CheckNewAssetBundles();
    }
}
