/*
 * Row for one Facebook friend who can be invited, with a tick that can be toggled. Set stores the
 * data, shows the name, loads a 256 by 256 picture and applies the default tick from game
 * settings, returning itself for chaining. A click flips the tick and asks the parent
 * FacebookFriendAddPopUp to update its select-all tick.
 */
using FluxCore.Social;
using UnityEngine;

public class FriendFBInvitableUI : BaseUI
{
    [SerializeField] private UILabel friendName;
    [SerializeField] private UISprite profilePicture;
    [SerializeField] private UISprite tickImage;

    public FriendSocialData FriendData { get; private set; }
    /// <summary>
    /// Reads isActiveAndEnabled but writes only enabled, so a tick on an inactive object reads as
    /// false.
    /// </summary>
    public bool Ticked { get { return tickImage.isActiveAndEnabled; } set { tickImage.enabled = value; } }

    public void OnUserClick()
    {
        Ticked = !Ticked;
        gameObject.GetComponentInParent<FacebookFriendAddPopUp>().RefreshSelectAllTickState();
    }

    public FriendFBInvitableUI Set(FriendSocialData friendData)
    {
        FriendData = friendData;
        SyncWithSelfFriendData();

        return this;
    }

    private void Start()
    {
        Init();
    }

    private void SyncWithSelfFriendData()
    {
        friendName.text = FriendData.Name;
        StartCoroutine(FriendData.LoadFriendPicture(() =>
        {
            if (FriendData.Picture != null)
            {
                ManagerBase<AtlasManager>.Instance.SetSprite(profilePicture, FriendData.Picture, () => { });
            }
        }, 256, 256, TextureFormat.ARGB32));
        Ticked = ManagerBase<GameManager>.Instance.IsFbFriendInviteDefaultSelected();
    }
}
