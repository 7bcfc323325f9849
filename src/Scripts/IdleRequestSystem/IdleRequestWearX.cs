/*
 * Idle request that suggests a wardrobe item the character is not wearing. Check picks at random
 * among menu-visible items that are missing from the current active set. The bubble shows that
 * item's thumbnail, and Guidance loads the StyleShop scene with parameters that name the focus
 * control type and the item. Any trace counts as a trigger.
 */
using System;
using FluxCore.Adaptors;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using com.calnero.xml;

public class IdleRequestWearX : IdleRequestActivatorBase
{
    private CustomizableItem dress;

    private readonly List<CustomizableItem> tmpDrs = new List<CustomizableItem>();

    public override bool Check(IdleRequest ir)
    {
        this.tmpDrs.Clear();
        foreach (WardrobeElement drss in ManagerBase<WardrobeManager>.Instance.wardrobe.ItemList)
        {
            // An item counts as worn when an active item has the same ItemInfo.Id.
            if (drss.CustomizableItem.ItemInfo.ShowInMenu && 
                (ManagerBase<WardrobeManager>.Instance.GetCurrentActiveCustomizableItems().Find(a => a.ItemInfo.Id == drss.CustomizableItem.ItemInfo.Id) == null))
            {
                tmpDrs.Add(drss.CustomizableItem);
            }
        }

        if (this.tmpDrs.Count == 0)
        {
            return false;
        }

        // The pick is kept for ShowThumbnail and Guidance, so Check must run before Show.
        this.dress = this.tmpDrs[new System.Random().Next(0,this.tmpDrs.Count)];

        return (this.dress != null && base.Check(ir));
    }

    public override void Guidance()
    {
        base.Guidance();
        // Existing scene parameters are cleaned before the two focus entries for StyleShop are
        // added.
        ManagerBase<GameManager>.Instance.CleanSceneParameters();
        ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusType", typeof(StyleShopWardrobePanelFocusControl));
        Debug.Log(this.dress.ItemInfo.Name);
        ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusInput", this.dress.ItemInfo.Name);
        ManagerBase<GameManager>.Instance.LoadNextScene("StyleShop", false, "DefaultLoading");
    }

    public override void PrepareParameters(Dictionary<string, string> paramDict)
    { 
    }

    public override void ShowThumbnail(SpritePath thumbnail)
    {
        base.ShowThumbnail(this.dress.ItemInfo.Thumbnail);
    }

    public override void Update(Dictionary<string, string> paramDict)
    {
        this._chargingCount += 1;
        this._lastTriggered = Timestamp.GetServerDateTime();
    }
}
