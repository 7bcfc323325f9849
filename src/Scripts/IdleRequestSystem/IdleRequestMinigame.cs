/*
 * Idle request that sends the player to the fun center on the town map. Only traces that carry the
 * same mini game name as its MiniGameName parameter count as triggers.
 */
using System.Collections.Generic;
using UnityEngine;
using com.calnero.xml;
using FluxCore.Adaptors;

public class IdleRequestMinigame : IdleRequestActivatorBase
{
    private const string paramKey = "MiniGameName";
    private const string funCenterNameLower = "funcenter";

    private string MiniGameName;

    public override bool Check(IdleRequest ir)
    {
        return base.Check(ir);
    }

    public override void Guidance()
    {
        base.Guidance();
        ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
        ManagerBase<PopUpManager>.Instance.CreatePopUp("TownMapPopUp",
            new PopUpMeta()
            {
                AutoHideUi = false,
                Data = new PopUpDataBase()
                {
                    ToFocusComponentType = typeof(TownMapPopUpBuildingFocusControl),
                    ToFocusObject = funCenterNameLower
                }
            });
    }

    public override void PrepareParameters(Dictionary<string, string> paramDict)
    {
        // This throws KeyNotFoundException when MiniGameName is missing, and that happens while
        // the manager is matching types.
        this.MiniGameName = paramDict[paramKey];
    }

    public override void Update(Dictionary<string, string> paramDict)
    {
        // A matching trace restarts the wait, and base.Check keeps the request hidden for Period
        // minutes after it.
        if (paramDict[paramKey] == this.MiniGameName)
        {
            this._chargingCount += 1;
            this._lastTriggered = Timestamp.GetServerDateTime();
        }
    }
}
