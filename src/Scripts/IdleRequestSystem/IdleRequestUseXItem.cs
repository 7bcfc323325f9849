/*
 * Idle request that sends the player to use a decoration placed in an active room.
 * PrepareParameters reads ItemType and then the key formed by appending Name to it. Check gathers
 * placed items that fit that type and keeps a random one in dcr. Guidance teleports the player to
 * that item by its generated id, and the thumbnail comes from the item's stored decoration
 * details.
 */
using System;
using FluxCore.Adaptors;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using com.calnero.xml;

public class IdleRequestUseXItem : IdleRequestActivatorBase
{
    private const string nameConst = "Name";
    private const string paramKey = "ItemType";

    private string itemType;
    private string typeKey;
    private string typeValue;

    private DecorationItem dcr;

    private readonly List<DecorationItem> tmpItm = new List<DecorationItem>();

    public override bool Check(IdleRequest ir)
    {
        this.tmpItm.Clear();
        foreach (var room in ManagerBase<HouseManager>.Instance.activeRooms)
        {
            foreach (var item in room.GetDecorationItemList())
            {
                var dcr = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(item.Name);

                // Need keeps items related to the named need, and only while that need is
                // critical. Skill keeps items whose related skill has the configured name. Any
                // other ItemType adds nothing, so Check returns false.
                if (this.itemType == "Need")
                {
                    if (dcr.IsRelatedWithNeed(typeValue) && ManagerBase<NeedManager>.Instance.IsNeedInCriticalLevel(typeValue))
                    {
                        this.tmpItm.Add(item);
                    }
                }
                else if (this.itemType == "Skill")
                {
                    ActiveSkill skill = dcr.GetRelatedSkill();

                    if (skill != null)
                    {
                        if (skill.SkillInfo.Name == typeValue)
                        {
                            this.tmpItm.Add(item);
                        }
                    }
                }
            }
        }

        if (this.tmpItm.Count == 0)
        {
            return false;
        }
        this.dcr = this.tmpItm[new System.Random().Next(0, this.tmpItm.Count)];

        return (this.dcr != null && base.Check(ir));
    }

    public override void Guidance()
    {
        base.Guidance();
        // GeneratedId must parse as an int, or Int32.Parse throws. The click handler set up in the
        // base Show catches and logs that exception.
        ManagerBase<HouseManager>.Instance.TeleportAndUseDecorationItem(Int32.Parse(this.dcr.GeneratedId));
    }

    public override void PrepareParameters(Dictionary<string, string> paramDict)
    {
        this.itemType = paramDict[paramKey];
        // For example, ItemType Need builds the key NeedName, so that entry's value becomes
        // typeValue; ItemType Skill reads SkillName.
        this.typeKey = this.itemType + nameConst;
        this.typeValue = paramDict[this.typeKey];
    }

    public override void ShowThumbnail(SpritePath thumbnail)
    {
        base.ShowThumbnail(ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(this.dcr.Name).ItemInfo.Thumbnail);
    }

    public override void Update(Dictionary<string, string> paramDict)
    {
        // A trace counts only when both the item type and its named value match.
        if (paramDict[paramKey] == this.itemType && paramDict[this.typeKey] == this.typeValue)
        {
            this._chargingCount += 1;
            this._lastTriggered = Timestamp.GetServerDateTime();
        }
    }
}
