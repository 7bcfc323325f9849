/*
 * Shows one friend as an entry in the friend popup list and handles its remove, send gift and
 * visit buttons. Whoever creates it must set friendInfo and isNpc before Start runs. Start fills
 * in the name, home value, level, reward icon, gift state and relation icons, then deactivates the
 * object. A later enable loads the Facebook picture once. A gift sent to this friend through the
 * message manager refreshes the entry again.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;

public class FriendButtonUI : BaseUI, IMessageSubscriber
{
    public UISprite DailyRewardIcon;
    public FriendInfo friendInfo;
    public UISprite friendPicture;
    public UILabel homeValueLabel;
    public bool isNpc;
    public UILabel levelLabel;
    public UILabel nameLabel;

    public GameObject relationIcons;
    public UISprite[] relationIconSprites;
    public LocalizedLabelUI relationLevelTitle;
    public UIButton removeButton;
    public UITable ButtonContainer;
    public GameObject SendGiftRoot;
    public GameObject VisitRoot;

    /// <summary>
    /// Set at the end of Start, so the OnEnable that comes before Start does nothing and only later
    /// enables load the picture.
    /// </summary>
    private bool isInitialized;
    /// <summary>
    /// Set only in the picture-load callback; once it is true, later enables skip both the gift
    /// refresh and the picture request.
    /// </summary>
    private bool isPictureLoaded;

    protected override void OnDestroy()
    {
        // The atlas manager may already be gone when this object is destroyed, in which case the
        // release is skipped.
        if (ManagerBase<AtlasManager>.IsManagerActive() && friendPicture != null)
        {
            ManagerBase<AtlasManager>.Instance.ReleaseAtlas(friendPicture);
        }
        base.OnDestroy();
    }

    private void OnEnable()
    {
        if (isInitialized && !isPictureLoaded)
        {
            RefreshSendingGiftState();
            // Only friends with a Facebook vendor entry get a picture; it is requested at 128 by
            // 128 in ARGB32 and applied when the coroutine calls back.
            if (friendInfo.GetFriendVendor(VendorType.Facebook) != null)
            {
                friendPicture.transform.parent.gameObject.SetActive(true);
                StartCoroutine(friendInfo.LoadFriendPicture(delegate
                {
                    SetFriendPicture();
                    isPictureLoaded = true;
                }, 128, 128, TextureFormat.ARGB32));
            }
        }
    }

    private void Start()
    {
        Init();
        RefreshFriendInfo();
        // Hides the entry after filling it; FriendMenuLoader reactivates every grid entry two
        // frames later, and that enable triggers the picture load.
        gameObject.SetActive(false);
        isInitialized = true;
    }

    public void InviteFriend()
    {
        SingletonComponent<LogManager>.Instance.log("InviteFriend -->" + friendInfo.CommonData.EvlevoName);
    }

    public void RemoveFriend()
    {
        SingletonComponent<LogManager>.Instance.logAction(1204000);
        // Removes the friend by id and name, then closes the popup that holds this entry.
        FriendHelper.RemoveFriend(friendInfo.Id, friendInfo.CommonData.EvlevoName);
        var popUpBase = gameObject.GetComponentInParent<PopUpBase>();
        popUpBase.DestroyPopup();
    }

    public void SendGift()
    {
        SingletonComponent<LogManager>.Instance.log(FluxUtils.stringArrayToString("SendGiftClickedOnFriendButtonUI", " Gift"));
        ManagerBase<SocialInteractionManager>.Instance.SendGift(friendInfo);
        // Refreshes so the gift button reflects the gift just sent and the send limit.
        RefreshFriendInfo();
    }

    public void VisitFriend()
    {
        // The loading overlay is created before the popup is closed and the visit begins.
        LoadingProgressPanelUI.CreateLoadingProgress("ui.popup.loadingprogress.visitfriend");
        SingletonComponent<LogManager>.Instance.logAction(1205010, friendInfo.GetIntId());
        var popUpBase = gameObject.GetComponentInParent<PopUpBase>();
        if (popUpBase != null)
        {
            popUpBase.DestroyPopup();
        }
        ManagerBase<VisitManager>.Instance.VisitFriend(friendInfo.Id);
    }

    private void RefreshFriendInfo()
    {
        if (DailyRewardIcon != null)
            DailyRewardIcon.gameObject.SetActive(ManagerBase<VisitManager>.Instance.IsVisitRewardAvailableForFriend(friendInfo.Id));

        if (friendInfo != null)
        {
            if (nameLabel != null)
            {
                // NPCs show their localized NPC name, Facebook friends their Facebook name or the
                // game name if that is empty, and others the game name; only that last group can
                // be removed from here.
                if (isNpc)
                {
                    var npc = ManagerBase<CustomEvlevoManager>.Instance.npcCollection.FindNpcWithFluxId(friendInfo.Id);
                    nameLabel.text = SingletonComponent<com.calnero.localization.LocalizationManager>.Instance.GetLocalizedString(npc.Name);
                    removeButton.gameObject.SetActive(false);
                }
                else
                {
                    var facebookData =
                        friendInfo.SocialDataList.Find(s => s.Vendor.Type == VendorType.Facebook);
                    if (facebookData != null)
                    {
                        nameLabel.text = string.IsNullOrEmpty(facebookData.Name)
                            ? friendInfo.CommonData.EvlevoName
                            : facebookData.Name;
                        removeButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        nameLabel.text = friendInfo.CommonData.EvlevoName;
                        removeButton.gameObject.SetActive(true);
                    }
                }
            }

            if (homeValueLabel != null)
            {
                homeValueLabel.text = friendInfo.CommonData.GetHomeValue().ToString();
            }

            if (levelLabel != null)
            {
                levelLabel.text = friendInfo.CommonData.Level.ToString();
            }

            if (isNpc && removeButton != null)
            {
                removeButton.gameObject.SetActive(false);
            }

            RefreshSendingGiftState();
            RefreshRelationInfo();
        }
    }

    private void RefreshSendingGiftState()
    {
        if (SendGiftRoot == null)
            return;
        // NPCs cannot receive gifts here: the gift root is hidden and the button table
        // repositioned so the other buttons close the gap.
        if (isNpc)
        {
            SendGiftRoot.SetActive(false);
            ButtonContainer.Reposition();
        }

        // A gift can be sent only if none was already sent to this friend and the overall send
        // limit is not reached; both the collider and the look of the button follow this.
        var giftAvailable = !ManagerBase<SocialInteractionManager>.Instance.HasGiftSend(friendInfo.Id) &&
                            !ManagerBase<SocialInteractionManager>.Instance.SendGiftLimitReached();
        SendGiftRoot.GetComponent<BoxCollider>().enabled = giftAvailable;
        SendGiftRoot.GetComponent<SettingActivatorUI>().Activate(giftAvailable);
    }

    private void RefreshRelationInfo()
    {
        var relationLevel = ManagerBase<VisitManager>.Instance.GetCurrentRelationLevel(friendInfo.Id);
        if (relationIcons == null)
            return;
        // Acquaintances show no icons; for other types every sprite uses the type's icon, and the
        // first Level sprites are white while the rest are dimmed to half grey, e.g. Level 2 with
        // four sprites gives two white and two grey.
        if (relationLevel.Type != RelationType.Acquiantance)
        {
            relationIcons.SetActive(true);
            for (var i = 0; i < relationIconSprites.Length; i++)
            {
                relationIconSprites[i].spriteName = relationLevel.Type.GetIcon().SpriteName;

                if (i < relationLevel.Level)
                {
                    relationIconSprites[i].color = new Color(1f, 1f, 1f);
                }
                else
                {
                    relationIconSprites[i].color = new Color(0.5f, 0.5f, 0.5f);
                }
            }
        }
        else
        {
            relationIcons.SetActive(false);
        }

        // NPCs get an empty title key; other friends get the relation title tinted with the type's
        // colour.
        if (!ManagerBase<CustomEvlevoManager>.Instance.npcCollection.IsNpc(friendInfo.Id))
        {
            relationLevelTitle.SetLocalizationTextKey(relationLevel.Title);
            relationLevelTitle.SetColor(relationLevel.Type.GetTypeColor());
        }
        else
        {
            relationLevelTitle.SetLocalizationTextKey(string.Empty);
        }
    }

    private void SetFriendPicture()
    {
        if (friendInfo.Picture != null)
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(friendPicture, friendInfo.Picture, () => { });
        }
    }

    public void MessageArrived(List<FluxMessageInfo> messageList)
    {
    }

    public void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType messageType)
    {
        // Only gift messages sent to this friend refresh the entry; other messages are ignored.
        if (toFriend == friendInfo.Id && messageType == FluxMessageType.Gift)
        {
            RefreshFriendInfo();
        }
    }

    public void Subscribe()
    {
        if (SingletonComponent<MessageManager>.IsManagerActive())
        {
            SingletonComponent<MessageManager>.Instance.AddDelegate(this);
        }
    }

    public void CancelSubscription()
    {
        if (SingletonComponent<MessageManager>.IsManagerActive())
        {
            SingletonComponent<MessageManager>.Instance.RemoveDelegate(this);
        }
    }
}
