using System;
using FluxCore.Adaptors;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// A running timer of the TimeManager: it began at beginDate (the game's clock) and ends durationSeconds later. It belongs
/// to the game object that registered it (by name across runs) and, when it repeats, starts again as it ends.
/// </summary>
public class ActiveTimeEntry
{
    public string subscribeKey;
    public string ownerName;
    public string clientObjectKey;
    public DateTime beginDate;
    public double durationSeconds;
    public double requestedSeconds;
    public bool isRepeating;

    [JsonIgnore]
    public GameObject owner;

    public static string CreateSubscribeKey(string ownerName, string clientObjectKey)
    {
        return ownerName + "/" + clientObjectKey;
    }

    public DateTime GetFinishDate()
    {
        return beginDate.AddSeconds(durationSeconds);
    }

    public double GetSecondsToFinish()
    {
        double seconds = (GetFinishDate() - Timestamp.GetServerDateTime()).TotalSeconds;
        return seconds > 0.0 ? seconds : 0.0;
    }
}
