/*
 * A seed button in the farm seed panel that shows a seed's required farming level, growth time and
 * rewards, and plants the seed on the focused plot when pressed. Start needs TargetSeed to be set
 * beforehand; it builds the two state groups if they are missing, fills the labels and picks
 * Normal or LevelLock depending on whether the seed is unlocked. As a skill subscriber, the button
 * checks that state again whenever the Farming skill refreshes. ButtonSelected checks requirements
 * and price first, then queues a farm command. That command checks the requirements again when it
 * runs, before taking the price, applying need and energy costs and placing the seed.
 */
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;

public class FarmSeedSelectionButtonUI : MenuItemBaseUI, ISkillSubscriber
{
	public enum ButtonState
	{
		Normal,
		LevelLock // Unable to put seed with it because of level check
	}

	[SerializeField]
    private UILabel durationLabel;
    
    [SerializeField]
    private UILabel coinEarnLabel;

    [SerializeField]
    private UILabel experienceEarnLabel;

    public FarmEntityProducer TargetSeed
    {
        get;
        set;
    }

    public FarmSeedSelectionPanel ParentSeedSelection
    {
        get
        {
            return GetComponentInParent<FarmSeedSelectionPanel>();
        }
    }

    private void Start ()
    {
        if (TargetSeed == null)
        {
            SingletonComponent<LogManager>.Instance.logError("No target seed provided");
            return;
        }

        // The list order has to match ButtonState, because ChangeState and setSeedlevel index it
        // by casting the enum; an existing child with the state's name is reused, otherwise an
        // empty child is added.
        if (conditionalGroups == null || conditionalGroups.Count == 0)
        {
            conditionalGroups.Add(FindChildWithName(ButtonState.Normal.ToString()) ?? NGUITools.AddChild(gameObject));
            conditionalGroups.Add(FindChildWithName(ButtonState.LevelLock.ToString()) ?? NGUITools.AddChild(gameObject));
        }

        itemBase = TargetSeed;

        Init();

        setSeedlevel();
        setDuration();
        setRewardCoin();
        setRewardExperience();

		CheckButtonState();
    }

	/// <summary>
	/// The level text goes into the first label under the LevelLock group, inactive labels
	/// included; nothing is written if there is no label.
	/// </summary>
	public void setSeedlevel()
	{
		GameObject level = conditionalGroups[(int)ButtonState.LevelLock];
		if (level.GetComponentInChildren<UILabel>(true) == null)
			return;
		UILabel label = level.GetComponentsInChildren<UILabel>(true)[0];
		label.text = "Level " + itemBase.ItemInfo.GetRequiredSkill(SkillType.Farming);
	}
    
    public void setDuration()
    {
        if (durationLabel == null)
            return;
        // Splits the floored duration into whole hours, minutes and seconds; for example 3725
        // gives 1 h, then 125 left gives 2 min, then 5 s.
        float duration = Mathf.FloorToInt(this.TargetSeed.Duration);
        int hour = (int)duration / 3600;
        duration = duration - (hour * 3600);
        int minutes = (int)duration / 60;
        duration = duration - (minutes * 60);
        int seconds = (int)duration;

        LocalizedLabelUI label = durationLabel.GetComponent<LocalizedLabelUI>();
        // Name and value pairs for the localized text; a part that is zero keeps a null key and
        // value. For 3725 s the hour uses the singular key with "1", while minutes ("2") and
        // seconds ("5") use the plural keys.
        string[] keyValuePairs = new string[]
        {
            "hourkey", null, "hourduration", null,
            "minutekey", null, "minuteduration", null,
            "secondkey", null, "secondduration", null
        };

        if (hour > 0)
        {
            keyValuePairs[1] = (hour == 1) ? "hour.shorthand.singular" : "hour.shorthand.plural";
            keyValuePairs[3] = hour.ToString();
        }

        if (minutes > 0)
        {
            keyValuePairs[5] = (minutes == 1) ? "minute.shorthand.singular" : "minute.shorthand.plural";
            keyValuePairs[7] = minutes.ToString();
        }

        if (seconds > 0)
        {
            keyValuePairs[9] = (seconds == 1) ? "second.shorthand.singular" : "second.shorthand.plural";
            keyValuePairs[11] = seconds.ToString();
        }

        label.SetLocalizationTextKey("ui.menu.farm.seedselection.seedbutton.duration", keyValuePairs);
    }

    public void setRewardCoin()
    {
        if (coinEarnLabel != null)
            coinEarnLabel.text = TargetSeed.CollectProducerActionParameter.GetCoinReward().Amount.ToString();
    }

    public void setRewardExperience()
    {
        if (experienceEarnLabel != null)
            experienceEarnLabel.text = TargetSeed.CollectProducerActionParameter.GetExperienceReward().ToString();
    }

    /// <summary>
    /// Subscribing and unsubscribing only touch SkillManager while it is active.
    /// </summary>
    public void Subscribe()
    {
        if (SkillManager.IsManagerActive())
        {
            SkillManager.Instance.AddDelegate(this);
        }
    }

    public void CancelSubscription()
    {
        if (SkillManager.IsManagerActive())
        {
            SkillManager.Instance.RemoveDelegate(this);
        }
    }


    /// <summary>
    /// Only a refresh of the skill named "Farming" can change the lock state.
    /// </summary>
    public void SkillRefreshed(ActiveSkill refreshedSkill)
	{
		if (refreshedSkill.SkillInfo.Name == "Farming")
		{
			CheckButtonState();
		}
	}

    public void CheckButtonState()
    {
        if (TargetSeed == null)
        {
            SingletonComponent<LogManager>.Instance.logError("No target seed provided");
            return;
        }

        // The state follows the seed's isUnlocked result rather than a level comparison made here.
        if(TargetSeed.isUnlocked())
        {
            ChangeState((int)ButtonState.Normal);
        }
		else
		{
			ChangeState((int)ButtonState.LevelLock);
		}   
    }

    public void ButtonSelected()
    {
        // Seeds are planted on the panel's target plot; without one the press is only logged.
        FarmEntityIngamePlot focusedIngamePlot = FarmSeedSelectionPanel.Instance.getTargetFarmPlot();

        if (focusedIngamePlot == null)
        {
            SingletonComponent<LogManager>.Instance.logWarning("A plot selected but there is no Focused Plot.");
            return;
        }

        // A locked seed does nothing on a press, and the controls do not even return to the
        // default state.
        if (currentState == (int)ButtonState.LevelLock)
        {
            return;
        }

        // These checks only decide whether to queue the command; the command's own check callback
        // runs them again when it executes.
        if(TargetSeed.SetProducerActionParameter.CheckNeedRequirements() && 
            TargetSeed.SetProducerActionParameter.CheckEnergyRequirement(false))
        {
            if (ManagerBase<InventoryManager>.Instance.CheckCurrency(TargetSeed.ItemInfo.Price, true))
            {
                // The command targets the plot's position. The first callback decides whether it
                // goes ahead; the second turns the character toward the plot, takes the price,
                // applies need and energy effects, places the seed and plays the throwing
                // animation.
                FarmPlayerController.Instance.DoFarmCommand(new FarmCommand(
                    focusedIngamePlot.transform.position,
                    FarmCommand.CreateFarmCallback(() =>
                    {
                        bool needReqMeet = TargetSeed.SetProducerActionParameter.CheckNeedRequirements();
                        bool energyReqMeet = TargetSeed.SetProducerActionParameter.CheckEnergyRequirement(false);

                        if (!energyReqMeet)
                        {
                            ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
                        }

                        return needReqMeet && energyReqMeet;
                    },
                    () =>
                    {
                        Util.RotateToTarget(ManagerBase<CharacterManager>.Instance.character, focusedIngamePlot.transform.position);

                        ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(
                            TargetSeed.ItemInfo.Price,
                            0,
                            0);

                        TargetSeed.SetProducerActionParameter.AffectNeeds(false, 0, 0);
                        TargetSeed.SetProducerActionParameter.AffectEnergy(0, 0);

                        ManagerBase<FarmManager>.Instance.putSeedOn(
                            focusedIngamePlot,
                            TargetSeed);

                        FarmPlayerController.Instance.animController.PlayAnimations(new string[] { "throwing_seed", "idle_default" });
                    }),
                    focusedIngamePlot.gameObject));

                // The plot's animation plays and the controls return to the default state right
                // after the command is handed over.
                focusedIngamePlot.gameObject.GetComponent<Animation>().Play();
                FarmUserControl.Instance.processStateInput(new FarmStateInput(FarmStateIntent.DefaultState));
            }
            else
            {
                // Not enough currency only returns the controls to the default state.
                FarmUserControl.Instance.processStateInput(new FarmStateInput(FarmStateIntent.DefaultState));
            }
        }
        else
        {
            // Only an energy shortfall gets a pop-up; unmet needs just return the controls to the
            // default state.
            if(!TargetSeed.SetProducerActionParameter.CheckEnergyRequirement(false))
            {
                ConfirmationPopUp.CreateNotEnoughEnergyPopUp();
            }
            
            FarmUserControl.Instance.processStateInput(new FarmStateInput(FarmStateIntent.DefaultState));
        }
    }
}
