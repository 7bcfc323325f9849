/*
 * Idle request that opens the house popup and is available only when at least one room is active.
 * Any trace it receives counts as a trigger, whatever its parameters.
 */
using FluxCore;
using System.Collections.Generic;
using FluxCore.Adaptors;
using UnityEngine;
using System.Xml.Serialization;

public class IdleRequestVisitXRoom : IdleRequestActivatorBase
{
    public override bool Check(IdleRequest ir)
    {
        return (base.Check(ir) && ManagerBase<HouseManager>.Instance.activeRooms.Count > 0);
    }

    public override void Guidance()
    {
        base.Guidance();
        ManagerBase<PopUpManager>.Instance.CreatePopUp("HousePopUp");
    }

    public override void PrepareParameters(Dictionary<string, string> paramDict) { }

    public override void Update(Dictionary<string, string> paramDict)
    {
        this._chargingCount += 1;
        this._lastTriggered = Timestamp.GetServerDateTime();
    }

}
