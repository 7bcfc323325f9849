using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using com.calnero.managers.rewardManager;
using com.calnero.xml;
using FluxCore;

/// <summary>
/// What an action does to the player: the energy it costs, how it changes the needs, the rewards it gives and the
/// items it may drop; with the ingame action (or segmented action) the character plays meanwhile.
/// </summary>
public class ActionParameter
{
    public int Id;

    public int ActionId;

    public int SegmentedActionId;

    public int EnergyCost;

    [XmlArray("NeedParameters"), XmlArrayItem("NeedParameter")]
    public List<NeedParameter> NeedParameters = new List<NeedParameter>();

    [XmlArray("Rewards"), XmlArrayItem("Reward")]
    public List<RewardData> Rewards = new List<RewardData>();

    [XmlArray("DropItems"), XmlArrayItem("Drop")]
    public List<Drop> DropItems = new List<Drop>();

    [XmlIgnore]
    public IngameAction Action
    {
        get { return ManagerBase<CharacterManager>.Instance.actionCollection.GetAction(ActionId); }
    }

    [XmlIgnore]
    public SegmentedAction SegmentedAction
    {
        get { return SegmentedActionId > 0 ? ManagerBase<CharacterManager>.Instance.actionCollection.GetSegmentedAction(SegmentedActionId) : null; }
    }

    /// <summary>
    /// Does all the action does: changes the needs, takes the energy and commits the rewards.
    /// </summary>
    public void AffectAll(bool instantUse, int reasonId = 0, int reasonItemId = 0)
    {
        AffectNeeds(instantUse, reasonId, reasonItemId);
        AffectEnergy(reasonId, reasonItemId);
        if (Rewards.Count > 0)
        {
            SingletonComponent<RewardManager>.Instance.CommitRewards(Rewards, reasonId, reasonItemId);
        }
    }

    /// <summary>
    /// Takes the action's energy cost from the player's energy.
    /// </summary>
    public void AffectEnergy(int reasonId = 0, int reasonItemId = 0)
    {
        if (EnergyCost > 0)
        {
            ManagerBase<ScoreManager>.Instance.DecreaseScore(ScoreType.Energy, EnergyCost, reasonId, reasonItemId);
        }
    }

    /// <summary>
    /// Adds each need parameter's impact to its need: at once for an instant use, otherwise once the action's
    /// first animation has played.
    /// </summary>
    public void AffectNeeds(bool instantUse, int reasonId = 0, int reasonItemId = 0)
    {
        float delay = 0f;
        if (!instantUse && ActionId > 0 && ManagerBase<CharacterManager>.Instance.actionCollection != null)
        {
            var action = Action;
            delay = action != null ? action.GetFirstAnimationDuration() : 0f;
        }

        if (delay <= 0f)
        {
            ApplyNeedImpacts(reasonId, reasonItemId);
        }
        else
        {
            SingletonComponent<CoroutineManager>.Instance.wait(delay, () => ApplyNeedImpacts(reasonId, reasonItemId));
        }
    }

    /// <summary>
    /// True when the player has the energy the action costs.
    /// </summary>
    public bool CheckEnergyRequirement(bool showPopUp = true)
    {
        return EnergyCost <= 0 || ManagerBase<ScoreManager>.Instance.CheckEnergyRequirement(EnergyCost, showPopUp, false);
    }

    /// <summary>
    /// True when every need the action lowers has enough left to pay the impact.
    /// </summary>
    public bool CheckNeedRequirements()
    {
        foreach (var needParameter in NeedParameters)
        {
            if (needParameter.Impact >= 0)
            {
                continue;
            }
            var activeNeed = ManagerBase<NeedManager>.Instance.GetNeedDetails(needParameter.Id);
            if (activeNeed == null || activeNeed.CurrentValue < -needParameter.Impact)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The coins the action's rewards give.
    /// </summary>
    public Currency GetCoinReward()
    {
        return new Currency(CurrencyTypes.Coin, Rewards.Where(r => r.Type == (int)RewardType.Coin).Sum(r => r.Value));
    }

    /// <summary>
    /// The experience the action's rewards give.
    /// </summary>
    public int GetExperienceReward()
    {
        return Rewards.Where(r => r.Type == (int)RewardType.Experience).Sum(r => r.Value);
    }

    /// <summary>
    /// The names of the needs the action raises.
    /// </summary>
    public string[] GetPositiveAffectedNeeds()
    {
        return NeedParameters.Where(n => n.Impact > 0)
                             .Select(n => ManagerBase<NeedManager>.Instance.GetNeedDetails(n.Id))
                             .Where(n => n != null)
                             .Select(n => n.Need.Name)
                             .ToArray();
    }

    private void ApplyNeedImpacts(int reasonId, int reasonItemId)
    {
        NeedParameters.AffectNeeds(reasonId, reasonItemId);
    }
}
