using System.Collections;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;

/// <summary>
/// The player's scores, kept in the player data document "Common": energy, which actions spend and which refills by
/// one every energyRefillSeconds up to maxEnergy through a TimeManager entry (so it goes on refilling while the game
/// is closed); decoration value and style points, which the player's purchases raise; and the home value, their sum.
/// Subscribers are told of every change.
/// </summary>
public class ScoreManager : ManagerBase<ScoreManager>, ITimeRegister
{
    private const string CommonDataKey = "Common";
    private const string EnergyRefillKey = "EnergyRefill";

    public int maxEnergy = 50;
    public float energyRefillSeconds = 180f;

    private FluxCommonData commonData;
    private readonly List<IScoreSubscriber> subscribers = new List<IScoreSubscriber>();

    private void Start()
    {
        Init();
    }

    public override IEnumerator InitializeManager()
    {
        yield return DataManager.WaitForActivation();
        // Energy refills on a TimeManager entry: the TimeManager is started if nothing has yet.
        SingletonComponent<TimeManager>.Instance.enabled = true;
        yield return TimeManager.WaitForActivation();

        commonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>(CommonDataKey);
        if (commonData.Energy < 0)
        {
            commonData.Energy = maxEnergy;
        }
        if (commonData.Energy < maxEnergy)
        {
            // Binds the refill entry saved before (the time that went by while the game was closed counts).
            SingletonComponent<TimeManager>.Instance.updateAndReboundTimeEntry(gameObject, EnergyRefillKey, energyRefillSeconds, true);
        }
        SetManagerReady();
    }

    public override void Save()
    {
        if (commonData != null)
        {
            SingletonComponent<DataManager>.Instance.SyncFluxData(CommonDataKey, commonData, sendToServerImmediately);
        }
    }

    public void AddDelegate(IScoreSubscriber subscriber)
    {
        if (!subscribers.Contains(subscriber))
        {
            subscribers.Add(subscriber);
        }
    }

    public void RemoveDelegate(IScoreSubscriber subscriber)
    {
        subscribers.Remove(subscriber);
    }

    public ScoreBase GetScoreDetails(ScoreType type)
    {
        switch (type)
        {
            case ScoreType.Energy:
                return new Energy(commonData.Energy, maxEnergy);
            case ScoreType.DecorationValue:
                return new ScoreBase(type, commonData.DecorationValue);
            case ScoreType.StylePoint:
                return new ScoreBase(type, commonData.StylePoint);
            default:
                return new ScoreBase(ScoreType.HomeValue, GetHomeValue());
        }
    }

    public T GetScoreDetails<T>(ScoreType type) where T : ScoreBase
    {
        return GetScoreDetails(type) as T;
    }

    public int GetHomeValue()
    {
        return commonData.DecorationValue + commonData.StylePoint;
    }

    public int GetStylePoint()
    {
        return commonData.StylePoint;
    }

    public bool IsFull(ScoreType type)
    {
        return type == ScoreType.Energy && commonData.Energy >= maxEnergy;
    }

    /// <summary>
    /// Whether the player has the energy an action costs. When not and warnIfShort, the shortage is logged for the
    /// screens; with offerRefill, that the refill offer should be shown.
    /// </summary>
    public bool CheckEnergyRequirement(int energyCost, bool warnIfShort = true, bool offerRefill = false)
    {
        bool enough = commonData.Energy >= energyCost;
        if (!enough && warnIfShort)
        {
            SingletonComponent<LogManager>.Instance.logWarning("Not enough energy: " + energyCost + " asked, " + commonData.Energy + " left" + (offerRefill ? ", refill offered" : string.Empty), LogPriority.Normal, "ScoreManager", "CheckEnergyRequirement");
        }
        return enough;
    }

    /// <summary>
    /// Seconds until the next energy arrives (0 when full).
    /// </summary>
    public double GetNextEnergyArrival()
    {
        ActiveTimeEntry entry = SingletonComponent<TimeManager>.Instance.getActiveEntry(gameObject, EnergyRefillKey);
        return entry == null || IsFull(ScoreType.Energy) ? 0.0 : entry.GetSecondsToFinish();
    }

    public void AddScore(ScoreType type, int amount, int reasonId, int reasonItemId = 0)
    {
        if (amount < 0)
        {
            SingletonComponent<LogManager>.Instance.logError("Can't add " + amount + " " + type, LogPriority.HIGH, "ScoreManager", "AddScore");
            return;
        }
        ChangeScore(type, amount, reasonId, reasonItemId);
    }

    /// <summary>
    /// Takes the amount from the score; refused (false, score unchanged) when the score is lower than the amount.
    /// </summary>
    public bool DecreaseScore(ScoreType type, int amount, int reasonId, int reasonItemId = 0)
    {
        if (amount < 0 || GetScoreDetails(type).CurrentValue < amount)
        {
            SingletonComponent<LogManager>.Instance.logWarning("Can't take " + amount + " " + type, LogPriority.Normal, "ScoreManager", "DecreaseScore");
            return false;
        }
        ChangeScore(type, -amount, reasonId, reasonItemId);
        return true;
    }

    public void onTimeFinish(string clientObjectKey, int callTimes = 1)
    {
        if (clientObjectKey == EnergyRefillKey && !IsFull(ScoreType.Energy))
        {
            ChangeScore(ScoreType.Energy, System.Math.Min(callTimes, maxEnergy - commonData.Energy), 0);
        }
    }

    private void ChangeScore(ScoreType type, int change, int reasonId, int reasonItemId = 0)
    {
        switch (type)
        {
            case ScoreType.Energy:
                commonData.Energy += change;
                UpdateEnergyRefill();
                break;
            case ScoreType.DecorationValue:
            case ScoreType.HomeValue:
                commonData.DecorationValue += change;
                type = ScoreType.DecorationValue;
                break;
            case ScoreType.StylePoint:
                commonData.StylePoint += change;
                break;
        }
        SingletonComponent<LogManager>.Instance.log(type + " " + change + " (reason " + reasonId + ", item " + reasonItemId + ")", LogPriority.Low, "ScoreManager", "ChangeScore");
        Save();

        ScoreBase score = GetScoreDetails(type);
        foreach (IScoreSubscriber subscriber in subscribers.ToArray())
        {
            subscriber.ScoreRefreshed(score);
        }
    }

    // Energy below the maximum refills on a repeating entry; a full bar has none.
    private void UpdateEnergyRefill()
    {
        TimeManager timeManager = SingletonComponent<TimeManager>.Instance;
        bool refilling = timeManager.activeEntryExists(gameObject, EnergyRefillKey);
        if (IsFull(ScoreType.Energy) && refilling)
        {
            timeManager.deleteTimeEntry(gameObject, EnergyRefillKey, true);
        }
        else if (!IsFull(ScoreType.Energy) && !refilling)
        {
            timeManager.startTimeEntry(gameObject, EnergyRefillKey, energyRefillSeconds, true);
        }
    }
}
