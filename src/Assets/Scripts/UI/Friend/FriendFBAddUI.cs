/*
 * Facebook add entry: a click closes the enclosing friend popup and then opens the Facebook
 * invite.
 */
using FluxCore;
using FluxCore.Social;
using UnityEngine;

public class FriendFBAddUI : BaseUI
{
    public void AddFriendButtonClicked()
    {
        SingletonComponent<LogManager>.Instance.logAction(1206000);
        gameObject.GetComponentInParent<FriendPopUp>().DestroyPopup();
        SingletonComponent<SocialApiManager>.Instance.facebook.Invite();
    }

    private void Start()
    {
        Init();
    }
}
