/*
 * Holds action definitions read from XML: each IngameAction keeps animation ids and sound names,
 * and ActionCollection keeps the lists of actions and segmented actions. After deserialization,
 * PostRead must run to fill the id dictionaries that GetAction and GetSegmentedAction read; until
 * then those lookups return null. LoadAllInGameActions then turns each action's animation ids into
 * AnimationInfo objects through the CharacterManager instance, and GetAnimationInfo and
 * GetFirstAnimationDuration depend on that.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using FluxCore;
using Newtonsoft.Json;


#region OLD VER
[XmlRoot("Action")]
public class IngameAction
{
    private const string TranslationPrefix = "action.";


    [XmlArray("Animations"), XmlArrayItem("AnimationId")]
    public List<int> AnimationIdList = new List<int>();

    [XmlArray("Sounds"), XmlArrayItem("Sound")]
    public List<string> Sounds = new List<string>();

    /// <summary>
    /// Filled at runtime from AnimationIdList rather than serialized, so it stays empty until
    /// LoadAllAnimatioInfos runs.
    /// </summary>
    [XmlIgnore]
    [JsonIgnore]
    public List<AnimationInfo> AnimationList = new List<AnimationInfo>();

    public bool DisableTarget;

    public int Id;

    public string Name;

    public string Type;

    public AnimationInfo GetAnimationInfo(AnimationType aType)
    {
        // List.Find yields null when no loaded animation has the requested type.
        return AnimationList.Find(a => a.Type == aType);
    }

    public string GetLocalizationKey()
    {
        // For example, Name "Wave" gives the key "action.wave"; a null Name throws here.
        return TranslationPrefix + Name.ToLowerInvariant();
    }

    public void LoadAllAnimatioInfos()
    {
        // Entries are appended in AnimationIdList order, which is what makes index 0 in
        // GetFirstAnimationDuration the first listed id.
        foreach (var animationId in AnimationIdList)
        {
            AnimationList.Add(ManagerBase<CharacterManager>.Instance.animInfoCollection.GetAnimationInfo(animationId));
        }
    }

    public float GetFirstAnimationDuration()
    {
        // Returns 0 when nothing has been loaded, for example before LoadAllInGameActions.
        return AnimationList.Count > 0 ? AnimationList[0].animationDuration : 0;
    }
}

[XmlRoot("ActionCollection")]
public class ActionCollection : IXMLCollection
{
    [XmlIgnore]
    private readonly Dictionary<int, IngameAction> ActionDictById = new Dictionary<int, IngameAction>();
    [XmlArray("Actions"), XmlArrayItem("Action")]
    public List<IngameAction> ActionList = new List<IngameAction>();
    [XmlArray("SegmentedActions"), XmlArrayItem("SegmentedAction")]

    public List<SegmentedAction> SegmentedActionList = new List<SegmentedAction>();
    [XmlIgnore]
    private readonly Dictionary<int, SegmentedAction> SegmentedActionDictById = new Dictionary<int, SegmentedAction>();

    public IngameAction GetAction(int actionId)
    {
        return ActionDictById.ContainsKey(actionId) ? ActionDictById[actionId] : null;
    }

    [Obsolete("Avoid accesing IngameAction by name")]
    public IngameAction GetActionByName(string actionName)
    {
        // Scans ActionList directly, so it works even before PostRead, and returns the first
        // action whose Name matches exactly.
        return ActionList.Find(a => a.Name == actionName);
    }

    public SegmentedAction GetSegmentedAction(int segActionId)
    {
        return SegmentedActionDictById.ContainsKey(segActionId) ? SegmentedActionDictById[segActionId] : null;
    }

    public void LoadAllInGameActions()
    {
        foreach (var action in ActionList)
        {
            action.LoadAllAnimatioInfos();
        }
    }

    public void PostRead()
    {
        foreach (var ingameAction in ActionList)
        {
            try
            {
                // Dictionary.Add throws on a repeated Id; the catch logs it and keeps the first
                // action with that Id, so later duplicates are reachable only through the list.
                ActionDictById.Add(ingameAction.Id, ingameAction);
            }
            catch (Exception)
            {
                SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Same Key in ActionList:", ingameAction.Id), LogPriority.ERROR, "ActionCollection", "PostRead");
            }
        }
        foreach (var segIngameAction in SegmentedActionList)
        {
            try
            {
                SegmentedActionDictById.Add(segIngameAction.Id, segIngameAction);
            }
            catch (Exception)
            {
                SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString("Same Key in SegmentedActionList:", segIngameAction.Id), LogPriority.ERROR, "ActionCollection", "PostRead");
            }
        }
    }
}

#endregion
