using System;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;

/// <summary>
/// When to ask the player to rate the game. Asking is enabled by the game setting (SetActive) until the player has
/// rated it or has put it off as many times as there are cooldowns; each put-off (CooldownIndex) waits a longer
/// cooldown before the next ask. Kept in PlayerPrefs.
/// </summary>
public class RateAppManager : SingletonComponent<RateAppManager>
{
    private const string CooldownIndexKey = "RateAppCooldownIndex";
    private const string NextAskKey = "RateAppNextAsk";
    private const string RatedKey = "RateAppRated";

    // Hours to wait before the first ask, and after each put-off.
    private static readonly int[] CooldownHours = { 24, 72, 168 };

    private RateAppHandler handler;
    private bool isActive;

    public int CooldownIndex
    {
        get { return PlayerPrefs.GetInt(CooldownIndexKey, 0); }
    }

    public bool IsEnabled
    {
        get { return isActive && handler != null && PlayerPrefs.GetInt(RatedKey, 0) == 0 && CooldownIndex < CooldownHours.Length; }
    }

    public void Init(RateAppHandler rateAppHandler)
    {
        handler = rateAppHandler;
        if (!PlayerPrefs.HasKey(NextAskKey))
        {
            SetNextAsk(CooldownHours[0]);
        }
    }

    public void SetActive(bool active)
    {
        isActive = active;
    }

    public bool IsTimeToAsk()
    {
        return IsEnabled && Now() >= double.Parse(PlayerPrefs.GetString(NextAskKey, "0"), System.Globalization.CultureInfo.InvariantCulture);
    }

    // The player put the rating off: the next cooldown starts.
    public void Postpone()
    {
        int index = CooldownIndex + 1;
        PlayerPrefs.SetInt(CooldownIndexKey, index);
        if (index < CooldownHours.Length)
        {
            SetNextAsk(CooldownHours[index]);
        }
        PlayerPrefs.Save();
    }

    // The player goes to rate the game: the store page opens, and the game does not ask again.
    public void Rate()
    {
        PlayerPrefs.SetInt(RatedKey, 1);
        PlayerPrefs.Save();
        com.calnero.utils.VersionUpdater.RedirectToStore();
    }

    private static void SetNextAsk(int hours)
    {
        PlayerPrefs.SetString(NextAskKey, (Now() + hours * 3600.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
    }

    private static double Now()
    {
        return (Timestamp.GetServerUtcDateTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }
}
