/*
 * Shows a green arrow at the visit part of the first friend card in the friend scroll view, after
 * it has finished initializing. The always-true predicate picks the first card. The arrow is
 * parented to that card. A missing scroll view or an empty friend list is logged as an error and
 * stops the routine.
 */
using System.Collections;

using FluxCore;

using UnityEngine;

/// <summary>
/// Control focuse on generic friend popup page after clicking or automatically popup
/// </summary>
public class FriendPopUpVisitFocusControl: FriendPopUpFocusBase{
    public FriendPopUpVisitFocusControl(){
    }

    protected override IEnumerator FocusRoutine(object target = null){
        yield return WaitUntilFriendsAreLoaded();
        // The displayer is checked only after the wait, which already reads it.
        if (FriendScrollViewDynamicDisplayer == null)
        {
            SingletonComponent<LogManager>.Instance.logError("ScrollViewDynamicDisplayer is null", LogPriority.C);
            yield break;
        }
        GameObject foundFriendCard = FriendScrollViewDynamicDisplayer.FocusOnItem(GO => true);
        if (foundFriendCard == null)
        {
            SingletonComponent<LogManager>.Instance.logError("No Friends found to focus", LogPriority.C);
            yield break;
        }
        PointTowardsUIFactory.CreateAnimatedGreenArrow(
            PointTowardsUIFactory.AnimatedType.Linear,
            foundFriendCard.GetComponent<FriendButtonUI>().VisitRoot.transform,
            4,
            Vector3.zero,
            Vector3.up * 0.3f,
            PointTowardsUIBase.DefaultOrientation.Left
        ).SetAnimationMovementDistance(0.1f).BeChildOf<PointTowardsUIAnimated>(foundFriendCard.transform);
    }
}
