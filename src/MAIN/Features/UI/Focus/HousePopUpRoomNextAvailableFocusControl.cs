/*
 * Adds a green arrow to each house popup room button that becomes unlocked after the given
 * RoomType. The HousePopUp is found lazily on the same GameObject and then cached. It waits two
 * frames before reading the buttons, skips null entries, and removes the RoomFocusInput scene
 * parameter only when the target was a RoomType.
 */
using System.Collections;

using FluxCore;

using UnityEngine;

public class HousePopUpRoomNextAvailableFocusControl : FocusUIBase
{
    private HousePopUp housePopUp = null;

    public HousePopUpRoomNextAvailableFocusControl()
    {
    }

    protected HousePopUp HousePopUp
    {
        get
        {
            if (housePopUp == null)
            {
                housePopUp = GetComponent<HousePopUp>();
            }
            return housePopUp;
        }
    }

    protected override IEnumerator FocusRoutine(object target = null)
    {
        if (target == null)
        {
            SingletonComponent<LogManager>.Instance.logError("Given target is null", LogPriority.C);
            yield break;
        }

        // Only a RoomType target is handled; a null target or any other type is logged as an
        // error, and the routine stops before the scene parameter is removed.
        if (target is RoomType)
        {
            RoomType targetRoomType = (RoomType)target;
            // Two frames pass before the buttons are queried.
            yield return new WaitForFrame(2);

            // based on the most recent RoomType unlocked by player to auto generate which button needs to be pointed
            foreach (HousePopUpRoomButtonUI houseRoomButtonUI in this.HousePopUp.GetRoomButtonsUnlockedNext(targetRoomType))
            {
                if (houseRoomButtonUI == null)
                {
                    continue;
                }
                Transform buttonTransform = houseRoomButtonUI.transform;
                // Each arrow is parented to its button, and its local scale is then set to one.
                PointTowardsUIFactory.CreateAnimatedGreenArrow(
                            PointTowardsUIFactory.AnimatedType.Linear,
                            buttonTransform,
                            4,
                            Vector3.zero,
                            Vector3.up * 0.3f,
                            PointTowardsUIBase.DefaultOrientation.Left
                        ).SetAnimationMovementDistance(0.1f).BeChildOf<PointTowardsUIBase>(buttonTransform).transform.localScale = Vector3.one;
            }
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logError(FluxUtils.stringArrayToString(new string[]{"Unrecognized type of target: ", target.GetType().ToString()}), LogPriority.C);
            yield break;
        }
        ManagerBase<GameManager>.Instance.RemoveSceneParameter("RoomFocusInput");
    }
}
