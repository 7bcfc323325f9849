/*
 * Idle request that suggests a decoration the player does not yet own. Check collects unlocked
 * decorations whose id is not among the owned ones and stores a random pick in dcr. The bubble
 * thumbnail and the guidance then both use that pick. Only traces whose ItemType is DecorationItem
 * count as triggers.
 */
using System;
using FluxCore.Adaptors;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using com.calnero.xml;

public class IdleRequestUseXDecorationItem: IdleRequestActivatorBase
{
    private const string paramKey = "ItemType";
    private const string itemType = "DecorationItem";

    private Decoration dcr;

    private readonly List<Decoration> tmpDcr = new List<Decoration>();

    public override bool Check(IdleRequest ir)
    {
        // The list is reused between calls, so it is cleared first. With no candidates, Check
        // returns false before base.Check runs.
        this.tmpDcr.Clear();
        foreach (var dcr in ManagerBase<StorageManager>.Instance.decorItemCollection.DecorationList)
        {
            if (!dcr.ItemInfo.IsLocked() && !ManagerBase<HouseManager>.Instance.ownedDecorations.ContainsKey(dcr.ItemInfo.Id))
            {
                tmpDcr.Add(dcr);
            }
        }

        if (this.tmpDcr.Count == 0)
        {
            return false;
        }

        // The pick is stored even if base.Check then fails. Show and Guidance read it, so Check
        // must run before Show, as the manager does.
        this.dcr = this.tmpDcr[new System.Random().Next(0,this.tmpDcr.Count)];

        return (this.dcr != null && base.Check(ir));
    }

    public override void Guidance()
    {
        base.Guidance();
        DecorationPanelFocusControl.ShowFocusOnItemGuide(this.dcr.ItemInfo.Name);
    }

    public override void PrepareParameters(Dictionary<string, string> paramDict)
    { 
    }

    public override void ShowThumbnail(SpritePath thumbnail)
    {
        base.ShowThumbnail(this.dcr.ItemInfo.Thumbnail);
    }

    public override void Update(Dictionary<string, string> paramDict)
    {
        if (paramDict[paramKey] == itemType)
        {
            this._chargingCount += 1;
            this._lastTriggered = Timestamp.GetServerDateTime();
        }
    }
}
