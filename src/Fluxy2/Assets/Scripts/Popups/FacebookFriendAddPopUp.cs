/*
 * Lists the player's invitable Facebook friends with tick boxes, plus a select-all tick, and sends
 * game requests to the ticked ones. Start fetches the friends asynchronously when the Facebook API
 * is active, adds one row prefab per friend to the table and the list, and places a character
 * model in its placeholder. The select-all tick mirrors whether every row is ticked. Both closing
 * and inviting destroy this pop-up and reopen FriendPopUp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluxCore.Social;
using FluxCore.Social.Facebook;
using FluxCore;
using UnityEngine;
using Object = UnityEngine.Object;

public class FacebookFriendAddPopUp : PopUpBase
{
    public UIButton closeButton;

    [SerializeField]
    private UITable invitableFriendsTable;

    [SerializeField]
    private UISprite selectAllTick;

    [SerializeField]
    private UIWidget characterPlaceholder;

    /// <summary>
    /// Filled only by the friend-list callback; AreAllSelected and SetSelectStateOfAll work on this
    /// list.
    /// </summary>
    private readonly List<FriendFBInvitableUI> invitableFriendsUIList = new List<FriendFBInvitableUI>();

    private GameObject character;

    private void Start()
    {
        Init();
        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);

        selectAllTick.enabled = ManagerBase<GameManager>.Instance.IsFbFriendInviteDefaultSelected();

        if (SingletonComponent<SocialApiManager>.Instance.IsSocialApiActive(typeof(FacebookApi)))
        {
            SingletonComponent<SocialApiManager>.Instance.GetSocialFriends(VendorType.Facebook, friendList =>
            {
                // The callback can arrive after the pop-up has been destroyed. A destroyed Unity
                // object compares equal to null, so a late result is then ignored.
                if (invitableFriendsTable == null)
                {
                    return;
                }

                friendList.ForEach(friend =>
                {
                    invitableFriendsUIList.Add(invitableFriendsTable.gameObject
                        .AddChild("Prefabs/Menu/Friend/FriendFacebookInvitable")
                        .GetComponent<FriendFBInvitableUI>()
                        .Set(friend));
                });

                invitableFriendsTable.Reposition();
                RefreshSelectAllTickState();
            }, true, SocialFriendType.Invitable);
        }

        if (characterPlaceholder != null)
        {
            character = GetCharacter();
            if (character != null)
            {
                character.SetGameObjectToUi(characterPlaceholder);
                character.GetComponent<DynamicAnimationController>().StopAllAnimations(false);
            }
        }
    }

    private bool AreAllSelected()
    {
        // Starts from true, so an empty list counts as all selected. With no friends loaded, the
        // select-all tick shows as ticked.
        return invitableFriendsUIList.Aggregate(true, (acc, next) => acc && next.Ticked);
    }

    private void SetSelectStateOfAll(bool state)
    {
        invitableFriendsUIList.ForEach(next => next.Ticked = state);
        selectAllTick.enabled = state;
    }

    public void RefreshSelectAllTickState()
    {
        selectAllTick.enabled = AreAllSelected();
    }

    private void CloseButtonClicked()
    {
        DestroyPopup();

        ManagerBase<PopUpManager>.Instance.CreatePopUp("FriendPopUp");
    }

    public void InviteButtonClicked()
    {
        // Ticked rows are collected from the table's children, not from invitableFriendsUIList,
        // and each friend's vendor UniqueId is sent with the invite request.
        SingletonComponent<SocialApiManager>.Instance.facebook.InviteFriends("Come and play",
            invitableFriendsTable.GetComponentsInChildren<FriendFBInvitableUI>()
                .Where(invitableUI => invitableUI.Ticked)
                .Select(invitableUI => invitableUI.FriendData.Vendor.UniqueId),
            "Game Request");

        DestroyPopup();
        ManagerBase<PopUpManager>.Instance.CreatePopUp("FriendPopUp");
    }

    public void SelectAllClicked()
    {
        // Acts as a toggle. If every row is ticked, all are cleared; otherwise all are ticked.
        // With an empty list, this clears the tick.
        SetSelectStateOfAll(!AreAllSelected());
    }
}
