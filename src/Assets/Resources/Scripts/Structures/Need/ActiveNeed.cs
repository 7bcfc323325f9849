using Newtonsoft.Json;

using UnityEngine;

/// <summary>
/// Store the active instance of a spesific need. CurrentValue keeps the current contrast of the need.
/// </summary>
public class ActiveNeed
{
    /// <summary>
    /// Only "cv" and "i" are serialized. Need and both states are rebuilt after loading through
    /// PrepareNeedData and UpdateCurrentState.
    /// </summary>
    [JsonProperty("cv")]
    public int CurrentValue;

    [JsonProperty("i")]
    public int Id;

    [JsonIgnore]
    public Need Need;

    [JsonIgnore]
    public int NeedState;

    [JsonIgnore]
    public int PreviousNeedState;

    public ActiveNeed()
    {
    }

    /// <summary>
    /// The contructor of the need. The need must be XML type of Need structure.
    /// </summary>
    /// <param name="need">Need is an XML structure, which store Id and StartValue.</param>
    public ActiveNeed(Need need)
    {
        if (need == null)
        {
           // A null need leaves Id at 0, so CheckXml returns false.
           LogManager.Instance.logError("need cannot be null");
           return;
        }

        Need = need;
        Id = need.Id;
        CurrentValue = need.StartValue;
    }

    public bool CheckXml()
    {
        return Id > 0 && CurrentValue >= 0;
    }
    

    public void DecreaseNeedValue(int value)
    {
        IncreaseNeedValue(-value);
    }

    public float GetPercentage()
    {
        // A zero Capacity gives Infinity or NaN rather than throwing.
        return (float)CurrentValue / (float)Need.Capacity;
    }

    /// <summary>
    /// Returns the time needed to decrease need to zero from current value.
    /// </summary>
    /// <returns>Returns seconds needed to empty current value.</returns>
    public int GetSecondsToEmptyState()
    {
        // e.g. 40 remaining with a frequency of 30 gives 1200 seconds.
        return CurrentValue * Need.ChangeFrequencyInSeconds;
    }

    /// <summary>
    /// Returns the need's translation key.
    /// </summary>
    /// <returns>Need key, for example "need.social"</returns>
    public string GetTranslationKey()
    {
        return "need." + Need.Name.ToLowerInvariant();
    }

    public void IncreaseNeedValue(int value)
    {
        // The value is clamped to 0..Capacity, e.g. 95 + 10 with a capacity of 100 gives 100.
        CurrentValue = Mathf.Clamp(CurrentValue + value, 0, Need.Capacity);
        UpdateCurrentState();
    }

    public bool IsFull()
    {
        return CurrentValue >= Need.Capacity;
    }

    public void PrepareNeedData()
    {
        Need = NeedManager.Instance.GetNeedCollection().NeedList.Find(n => n.Id == Id);
    }

    public void UpdateCurrentState()
    {
        // The shift happens on every call, so a second call with no state change makes Previous
        // equal the current state, and subscribers then skip the sprite swaps.
        PreviousNeedState = NeedState;
        NeedState = NeedManager.CalculateNeedState(CurrentValue);
    }
}
