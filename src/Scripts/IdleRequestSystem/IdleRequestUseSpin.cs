/*
 * Idle request for the spin wheel. It is available only while the WheelOfFortune_CanSpin
 * PlayerPrefs value is non-zero, and its guidance closes all popups and opens the town map focused
 * on spin.
 */
using FluxCore.Adaptors;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class IdleRequestUseSpin : IdleRequestActivatorBase
{
    private const string spinNameLower = "spin";

    public override bool Check(IdleRequest ir)
    {
        return (base.Check(ir) && PlayerPrefs.GetInt("WheelOfFortune_CanSpin", 0) != 0);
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
                    ToFocusObject = spinNameLower
                }
            });
    }

    public override void PrepareParameters(Dictionary<string, string> paramDict)
    {
    }

    /// <summary>
    /// paramDict is ignored, so every traced action listed for this request counts as a trigger and
    /// restarts the Period wait.
    /// </summary>
    public override void Update(Dictionary<string, string> paramDict)
    {
        this._chargingCount += 1;
        this._lastTriggered = Timestamp.GetServerDateTime();
    }
}
