/*
 * Town map focus: for a building name string, it gets that building's button from the map control
 * and attaches an animated green arrow to it. A null target or a target that is not a string only
 * logs an error.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof (TownMapControl))]
public class TownMapPopUpBuildingFocusControl : FocusUIBase
{
    private TownMapControl townMapControl;

    protected TownMapControl TownMapControl { get
    {
      if (this.townMapControl == null)
        this.townMapControl = this.GetComponent<TownMapControl>();
      return this.townMapControl;
    } }

    protected override IEnumerator FocusRoutine(object target)
    {
      if (target == null)
      {
        FluxCore.SingletonComponent<LogManager>.Instance.logError("Given focus target is null", FluxCore.LogPriority.Medium);
        yield break;
      }
      if (target is string)
      {
        GameObject buildingButton = this.TownMapControl.GetBuildingButton((string) target);
        // The arrow is parented to the button and its local scale is reset to one, so it follows
        // the button at the button's own scale. It sits 0.35 units up, points left and moves 0.1
        // in its linear animation.
        PointTowardsUIFactory.CreateAnimatedGreenArrow(PointTowardsUIFactory.AnimatedType.Linear, buildingButton.transform, 8f, Vector3.zero, Vector3.up * 0.35f, PointTowardsUIBase.DefaultOrientation.Left).SetAnimationMovementDistance(0.1f).BeChildOf<PointTowardsUIBase>(buildingButton.transform).transform.localScale = Vector3.one;
        yield break;
      }
      FluxCore.SingletonComponent<LogManager>.Instance.logError(FluxCore.FluxUtils.stringArrayToString("Given focus target is of unsupported type: ", target.GetType().ToString()), FluxCore.LogPriority.Medium);
    }
}
