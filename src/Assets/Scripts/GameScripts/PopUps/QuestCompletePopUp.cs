/*
 * Shows a completed quest's rewards and submits them when the player collects. On the last step of
 * a serial quest, the serial rewards are merged into the displayed list and submitted as well.
 * Start builds the description, the reward grid and, in landscape, a character. CollectRewards
 * submits everything and plays the closing animation. ShareAndCollect does the same as collect,
 * and its button is hidden unless the EnableWallpost game setting is on.
 */
using com.calnero.localization;
using com.calnero.managers.rewardManager;
using com.calnero.quests;
using System.Linq;
using FluxCore;
using UnityEngine;

public sealed class QuestCompletePopUp : PopUpBase
{
    /// <remarks>
    /// This script previously spawned and destroyed character when popup appears which was a memory leak issue.
    /// We changed the implementation to hold on to character object.
    /// If in some games there are more than 1 character, and you want to change the character, consider moving the logic to quest giver setter
    /// </remarks>
    private GameObject character;
    public GameObject rewardTemplate;
    public LocalizedLabelUI description;
    public UIButton collectRewardsButton;
    public UIButton shareCollectButton;
    
    /// <summary>
    /// When null, or in portrait mode, no character is shown.
    /// </summary>
    public UIWidget CharacterPlaceholder;
    

    public class PopUpData : PopUpDataBase
    {
        public ActiveQuest CompletedQuest;

    }

    /// <summary>
    /// Replaces the base popup's start sound key with this popup's appear sound.
    /// </summary>
    protected override string onStartSoundFx { get { return "sfx_popup_questcomplete_appear";} }

    public void CollectRewards()
    {
        // Without quest data, the error is logged and the popup closes without submitting
        // anything.
        var popUpInfo = popUpData as PopUpData;

        if (popUpInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("PopUpData must be set", LogPriority.High, "QuestCompletePopUp", "CollectRewards");
            ClosePopUpAnimation();
            return;
        }

        // Both buttons are disabled first, so the rewards cannot be submitted twice during the
        // closing animation.
        collectRewardsButton.GetComponent<UIButton>().enabled = false;
        shareCollectButton.GetComponent<UIButton>().enabled = false;

        foreach (var reward in popUpInfo.CompletedQuest.questInfo.Rewards)
        {
            SingletonComponent<RewardManager>.Instance.SubmitReward(reward,1408000, popUpInfo.CompletedQuest.Id);
        }

        if (popUpInfo.CompletedQuest.questInfo.IsSerialQuest)
        {
            var serialQuest = SingletonComponent<QuestManager>.Instance.serialQuestCollection.FindSerialQuestById(popUpInfo.CompletedQuest.questInfo.SerialQuestInfo.Id);
            // Serial rewards are given only when this quest's Index equals the number of quests in
            // the serial, which is its last step. Example: index 3 of 3 qualifies, index 2 of 3
            // does not.
            if (serialQuest != null && serialQuest.Quests.Count == popUpInfo.CompletedQuest.questInfo.SerialQuestInfo.Index)
            {
                foreach (var reward in serialQuest.Rewards)
                {
                    SingletonComponent<RewardManager>.Instance.SubmitReward(reward, 1408000, serialQuest.Id);
                }
            }
        }

        SingletonComponent<LogManager>.Instance.logAction(1408020,  popUpInfo.CompletedQuest.Id);

        ClosePopUpAnimation();
    }

    public void ShareAndCollect()
    {
        Debug.Log("Share And Collect Clicked");

        CollectRewards();
    }

    public void TweenActionFinished()
    {
        // Ignores the reverse, closing direction, so the character animates only when the popup
        // opens.
        if (UITweener.current.direction != AnimationOrTween.Direction.Forward)
        {
            return;
        }
        
        if (character != null)
        {
            character.GetComponent<DynamicAnimationController>().PlayAnimations("popup_levelup", "popup_levelup_idle");
        }
    }

    private void Start()
    {
        Init();

        var popUpInfo = popUpData as PopUpData;

        if (popUpInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("PopUpData must be set", LogPriority.High, "QuestCompletePopUp", "Start");
            // Returning here leaves the buttons unwired, so they do nothing.
            return;
        }

        EventDelegate.Add(collectRewardsButton.GetComponent<UIButton>().onClick, CollectRewards);
        EventDelegate.Add(shareCollectButton.GetComponent<UIButton>().onClick, ShareAndCollect);

        // A copy, so the merge below does not touch the quest's own reward collection.
        var rewards = popUpInfo.CompletedQuest.questInfo.Rewards.ToList();

        var description = "";

        if (popUpInfo.CompletedQuest.questInfo.IsSerialQuest)
        {
            var serialQuest = SingletonComponent<QuestManager>.Instance.serialQuestCollection.FindSerialQuestById(popUpInfo.CompletedQuest.questInfo.SerialQuestInfo.Id);
            // Builds text such as the localized serial name followed by "2 / 5", step over total.
            description = FluxUtils.stringArrayToString(SingletonComponent<LocalizationManager>.Instance.GetLocalizedString(serialQuest.Name), " ", popUpInfo.CompletedQuest.questInfo.SerialQuestInfo.Index, "/", serialQuest.Quests.Count);

            if (serialQuest.Quests.Count == popUpInfo.CompletedQuest.questInfo.SerialQuestInfo.Index)
            {
                foreach (var reward in serialQuest.Rewards)
                {
                    // A serial reward with the same Type and SubType is merged into one entry with
                    // the summed value. Example: 100 plus 50 gives one entry of 150. Otherwise it
                    // is appended.
                    var exists = rewards.Find(r => r.Type == reward.Type && r.SubType == reward.SubType);
                    if (exists != null)
                    {
                        rewards[rewards.IndexOf(exists)] = new RewardData(exists.Type, exists.SubType, exists.Value + reward.Value);
                    }
                    else
                    {
                        rewards.Add(reward);
                    }
                }
            }
        }
        else
        {
            description = SingletonComponent<LocalizationManager>.Instance.GetLocalizedString(popUpInfo.CompletedQuest.questInfo.Name);
        }

        // Supplies the questName placeholder value for the localized label.
        this.description.replacementList = new string[2] { "questName", description };

        var grid = gameObject.GetComponentInChildren<UIGrid>();

        foreach (var reward in rewards)
        {
            // One row per merged reward, named by reward type.
            GameObject temp = NGUITools.AddChild(grid.gameObject, rewardTemplate);
            temp.name = "RewardTemplate" + reward.Type;
            temp.GetComponent<RewardUI>().rewardInfo = reward;
            temp.GetComponent<RewardUI>().ActivateDivider(false);
        }

        grid.Reposition();

        // With sharing off, the share button is hidden and collect is centered at X 0.
        if (!ManagerBase<GameManager>.Instance.GetGameSettingBool("EnableWallpost", false))
        {
            shareCollectButton.gameObject.SetActive(false);
            collectRewardsButton.transform.SetLocalPositionX(0);
        }

        if (CharacterPlaceholder != null && !PopUpManager.Instance.IsPortraitMode)
        {
            character = GetCharacter();
            if(character != null)
            {
                Util.SetGameObjectToUi(character, CharacterPlaceholder);
                // Animations stay stopped until the opening tween finishes and TweenActionFinished
                // starts them.
                character.GetComponent<DynamicAnimationController>().StopAllAnimations(false);
            }
        }

        SingletonComponent<LogManager>.Instance.logAction(1408010, popUpInfo.CompletedQuest.Id);
    }
}
