/*
 * Static shortcuts around FriendManager for listing, adding and removing friends. Adding first
 * checks the CustomEvlevo friend limit and then either shows a limit pop-up or adds the friend.
 * After adding, it records a task step when the player is not a CustomEvlevo, refreshes friend
 * details and reports success. Removing only opens RemoveFriendPopUp with the player's id and
 * name.
 */
using FluxCore;
using FluxCore.Social;
using System;
using System.Collections.Generic;

public class FriendHelper
{
    public static List<FriendInfo> GetAllFriends(bool excludeNpc = true)
    {
        // When excludeNpc is false every friend is kept; otherwise friends whose id
        // CustomEvlevoManager recognises are dropped.
        return SingletonComponent<FriendManager>.Instance.LoadAllFriends().FindAll( (FriendInfo f) => !excludeNpc || !ManagerBase<CustomEvlevoManager>.Instance.IsCustomEvlevo(f.Id));
    }

    public static void AddFriend(string playerId, FluxCommonData commonData = null, Action successCallback = null, Action failCallback = null)
    {
        // The fail callback runs before the limit pop-up is created, and the pop-up shows the
        // CustomEvlevo limit.
        if (FluxCore.SingletonComponent<FriendManager>.Instance.IsFriendLimitReached(VendorType.CustomEvlevo, ManagerBase<CustomEvlevoManager>.Instance.CustomfriendList))
        {
            if (failCallback != null)
            {
                failCallback();
            }

            ManagerBase<PopUpManager>.Instance.CreatePopUp(
                "FriendLimitPopUp",
                new PopUpMeta() { Data = new FriendLimitPopUp.PopUpData() { friendLimit = FluxCore.SingletonComponent<FriendManager>.Instance.friendLimits[VendorType.CustomEvlevo] } }
                );
        }
        else
        {
            FluxCore.SingletonComponent<FriendManager>.Instance.AddFriend(playerId, commonData);
            if (!ManagerBase<CustomEvlevoManager>.Instance.IsCustomEvlevo(playerId))
            {
                FluxCore.SingletonComponent<com.calnero.tracer.TaskTraceService>.Instance.DataInputForActiveTask(com.calnero.tracer.TaskTypes.BecomeFriend);
            }
            // The detail refresh is given an empty callback, and successCallback runs straight
            // away instead of waiting for the refresh.
            FluxCore.SingletonComponent<FriendManager>.Instance.UpdateFriendDetails(() =>
            {
            });
            if (successCallback != null)
            {
                successCallback();
            }
        }
    }

    public static void RemoveFriend(string playerId, string evlevoName)
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp(
            "RemoveFriendPopUp",
            new PopUpMeta() { Data = new RemoveFriendPopUp.PopUpData() { friendFluxId = playerId, friendName = evlevoName } }
            );
    }
}
