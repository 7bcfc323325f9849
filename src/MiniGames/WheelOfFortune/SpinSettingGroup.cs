/*
 * Serializable wheel configuration with background sets and level-gated spin settings. SetActive
 * chooses the active setting from the player's level, and that setting drives the background part
 * and piece color lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MiniGames.WheelOfFortune;
using Newtonsoft.Json;
using UnityEngine;

public class SpinSettingGroup : ISettingGroup, IMiniGameSetting {
    [XmlArray("BackgroundSets")]
    [XmlArrayItem("BackgroundSet")]
    public List<SpinBackgroundSet> _backgroundSets;

    [XmlArray("SpinSettings")]
    [XmlArrayItem("SpinSetting")]
    public List<SpinSetting> _settings;

    private bool settingOrdered;

    [XmlIgnore]
    [JsonIgnore]
    public ISetting active
    {
        // activeId starts at 0 and indexes the list in the order left by SetActive's sort.
        get { return settings[activeId]; }
    }

    [XmlIgnore]
    [JsonIgnore]
    public List<IBackgroundSet> backgroundSets
    {
        // These views build a new list on every access, so changes made to them do not reach the
        // serialized fields.
        get { return _backgroundSets.Cast<IBackgroundSet>().ToList(); }
    }

    [XmlIgnore]
    [JsonIgnore]
    public List<ISetting> settings
    {
        get { return _settings.Cast<ISetting>().ToList(); }
    }

    private int activeId { get; set; }

    /// <summary>
    /// Any failure yields null, including no set matching the active backgroundSetId or no part
    /// with that name.
    /// </summary>
    public IBackgroundPart GetBackgroundPart(string name)
    {
        try
        {
            var set = backgroundSets.First(set1 => set1.id == active.backgroundSetId);
            return set.backgroundParts.First(el => el.name == name);
        }
        catch (Exception e)
        {
            return null;
        }
    }

    public Color GetPieceColor(int index)
    {
        // Unlike GetBackgroundPart, a missing set or an out-of-range color index is not caught
        // here.
        var set = backgroundSets.First(set1 => set1.id == active.backgroundSetId);
        return ColorHelper.HexStrToColor(set.partColors[index].color);
    }

    /// <summary>
    /// Sorts once by descending minLevel, then picks the first setting the player's level reaches.
    /// For example, minLevels 10, 5, 0 at level 7 select index 1. Returns true only when the active
    /// index changes.
    /// </summary>
    public bool SetActive()
    {
        if (!settingOrdered)
        {
            //sort
            _settings = _settings.OrderByDescending(s => s.minLevel).ToList();
            settingOrdered = true;
        }


        for (var i = 0; i < settings.Count; i++)
            if (LevelManager.Instance.Level >= _settings[i].minLevel)
            {
                if (activeId != i)
                {
                    activeId = i;
                    return true;
                }
                break;
            }
        return false;
    }

    /// <summary>
    /// IMiniGameSetting
    /// </summary>
    [XmlIgnore][JsonIgnore]
    public List<MiniGameReward> MiniGameRewards { get; set; }

    [JsonIgnore]
    [XmlIgnore]
    public SkillType MiniGameSkill
    {
        get { return SkillType.NONE; }
    }

    [JsonIgnore]
    [XmlIgnore]
    public PlayCost PlayCost { get; set; }
}
