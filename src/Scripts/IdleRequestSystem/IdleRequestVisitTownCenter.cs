/*
 * Idle request that opens the town map focused on the town center. Check adds nothing to the base
 * timing rules. Only traces whose BuildingName is TownCenter count as triggers.
 */
using FluxCore.Adaptors;
using System.Collections.Generic;

public class IdleRequestVisitTownCenter : IdleRequestActivatorBase
{
    private const string paramKey = "BuildingName";
    private const string townCenterName = "TownCenter";
    private const string townCenterNameLower = "towncenter";

    public override bool Check(IdleRequest ir)
    {
        return base.Check(ir);
    }

    public override void Guidance()
    {
        base.Guidance();
        // Open popups are closed before the town map popup is created.
        ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
        ManagerBase<PopUpManager>.Instance.CreatePopUp("TownMapPopUp",
            new PopUpMeta()
            {
                AutoHideUi = false,
                Data = new PopUpDataBase()
                {
                    ToFocusComponentType = typeof(TownMapPopUpBuildingFocusControl),
                    ToFocusObject = townCenterNameLower
                }
            });
    }

    public override void PrepareParameters(Dictionary<string, string> paramDict)
    {
    }

    public override void Update(Dictionary<string, string> paramDict)
    {
        // A trace without a BuildingName key makes this lookup throw.
        if (paramDict[paramKey] == townCenterName)
        {
            this._chargingCount += 1;
            this._lastTriggered = Timestamp.GetServerDateTime();
        }
    }
}
