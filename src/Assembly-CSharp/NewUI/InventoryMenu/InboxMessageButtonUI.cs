/*
 * Builds and maintains the inbox list of gift messages. Start loads the gift messages and adds one
 * button per message to the scroll view's table. MessageArrived adds visit gifts as they arrive.
 * ReArrangeMenu repositions the table and sets the claim-all and send-all buttons from the gift
 * limits, friend availability and the count of NEW gifts.
 */
using System.Collections;
using System.Collections.Generic;
using FluxCore.DataGenerator;
using UnityEngine;
using com.calnero.core.objective;
using FluxCore;

public class InboxMenuLoader : BaseUI, IMessageSubscriber
{
    public GameObject emptyInboxPanel;
    public GameObject messagePanel;
    public UIButton claimAll;
    public UIButton sendAll;

    /// <summary>
    /// Buttons created minus buttons removed. It is reset only in LoadMessages.
    /// </summary>
    private int inboxSize;
    /// <summary>
    /// Both scrollview and table are looked up lazily as the first matching component below this
    /// object, inactive children included. Indexing [0] throws if none exists.
    /// </summary>
    private UIScrollView scrollview;
    private UITable table;

    public List<FluxMessageInfo> messageList = new List<FluxMessageInfo>();

    private void Start()
    {
        Init();
        LoadMessages();
    }

    private void CreateInboxMessage(FluxMessageInfo fMessageInfo, int index)
    {
        // The lookups below repeat those in LoadMessages, so a button can also be created from
        // MessageArrived when the list started empty.
        emptyInboxPanel.SetActive(false);
        if (scrollview == null)
            scrollview = transform.GetComponentsInChildren<UIScrollView>(true)[0];
        if (table == null)
            table = scrollview.transform.GetComponentsInChildren<UITable>(true)[0];
        GameObject newButton = scrollview.gameObject.AddChild("Prefabs/Menu/Inbox/InboxMessageButton");
        // Parenting the button under the table lets Reposition lay it out. Pointing its drag
        // component at the scroll view makes dragging on the button scroll the list.
        newButton.transform.parent = table.transform;
        (newButton.GetComponentInChildren<UIDragScrollView>() ?? newButton.AddComponent<UIDragScrollView>()).scrollView = scrollview;

        InboxMessageButtonUI messageButton = NGUITools.AddMissingComponent<InboxMessageButtonUI>(newButton);
        messageButton.message = fMessageInfo;
        messageButton.menuLoader = this;
        inboxSize++;
    }

    public void RemoveInboxButton(InboxMessageButtonUI inboxMessageButtonUI)
    {
        // DestroyImmediate removes the button at once instead of at the end of the frame, so a
        // Reposition in the same frame no longer includes it.
        Object.DestroyImmediate(inboxMessageButtonUI.gameObject);
        inboxSize--;
    }

    public void ReArrangeMenu()
    {
        if (table != null)
            table.Reposition();

        // Send-all is enabled only when the send limit is not reached and at least one friend is
        // available.
        sendAll.EnableButton(!ManagerBase<SocialInteractionManager>.Instance.SendGiftLimitReached() && ManagerBase<SocialInteractionManager>.Instance.isAnyFriendAvailable(FriendHelper.GetAllFriends(true)));

        // Only gift messages still in the NEW state count. Claim-all needs at least one of them
        // and the receive limit not yet reached.
        int gameGiftMsgCount = ManagerBase<SocialInteractionManager>.Instance.GetGiftMessages().FindAll(m => m.State == MessageState.NEW).Count;
        claimAll.EnableButton(gameGiftMsgCount > 0 && !ManagerBase<SocialInteractionManager>.Instance.ReceiveGiftLimitReached());
    }

    private IEnumerator RefreshMenu()
    {
        // Waiting until the end of the frame lets newly added buttons exist before the table is
        // repositioned and the scroll is reset.
        yield return new WaitForEndOfFrame();
        ReArrangeMenu();

        if (scrollview == null)
            scrollview = transform.GetComponentsInChildren<UIScrollView>(true)[0];

        scrollview.ResetPosition();
    }

    private void LoadMessages()
    {
        inboxSize = 0;
        messageList = ManagerBase<SocialInteractionManager>.Instance.GetGiftMessages();
        int messageCount = messageList.Count;
        if (messageCount > 0)
        {
            emptyInboxPanel.SetActive(false);
            scrollview = transform.GetComponentsInChildren<UIScrollView>(true)[0];
            table = scrollview.transform.GetComponentsInChildren<UITable>(true)[0];

            for (int i = 0; i < messageCount; i++)
            {
                FluxCore.SingletonComponent<LogManager>.Instance.log(FluxCore.FluxUtils.stringArrayToString(new string[] {"Gift received: ", messageList[i].MessageContext}), FluxCore.LogPriority.Low);
                CreateInboxMessage(messageList[i], inboxSize);
            }
            
            StartCoroutine(RefreshMenu());
        }
        else
        {
            emptyInboxPanel.SetActive(true);
        }
    }

    public void ClaimAll()
    {
        // Without the includeInactive flag, only active buttons are collected. Of those, only
        // buttons whose currentState is 0 are opened.
        InboxMessageButtonUI[] buttons = gameObject.GetComponentsInChildren<InboxMessageButtonUI>();

        foreach (var button in buttons)
        {
            if (button.currentState == 0)
                button.OpenGift();
        }
        
        ReArrangeMenu();
    }

    public void SendAll()
    {
        ManagerBase<SocialInteractionManager>.Instance.SendGiftToAll(FriendHelper.GetAllFriends(true));
    }

    #region IMessageSubscriber
    public void Subscribe()
    {
        FluxCore.Social.MessageManager.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        // Does nothing when the message manager is no longer active, for example during shutdown.
        if (FluxCore.Social.MessageManager.IsManagerActive())
            FluxCore.Social.MessageManager.Instance.RemoveDelegate(this);
    }

    public void MessageArrived(List<FluxMessageInfo> mList)
    {
        if (mList == null)
        {
            FluxCore.SingletonComponent<LogManager>.Instance.logError("mList cannot be null");
            return;
        }

        foreach (FluxMessageInfo message in mList)
        {
            // Only visit gifts become buttons. Each one is appended to messageList, and the menu
            // is rearranged once per message.
            if (ManagerBase<SocialInteractionManager>.Instance.isVisitGift(message))
            {
                CreateInboxMessage(message, inboxSize);
                messageList.Add(message);
                ReArrangeMenu();
            }
        }
    }

    public void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType mType)
    {
        // A sent visit gift refreshes the menu one frame later, so the send-all state reflects the
        // new limit.
        if (mType == FluxMessageType.VisitGift)
            StartCoroutine(RefreshMenu());
    }
    #endregion //IMessageSubscriber

    /// <summary>
    /// On the first enable this runs before Start, when table is still null. Reposition is skipped
    /// then, but the buttons still update.
    /// </summary>
    private void OnEnable()
    {
        ReArrangeMenu();
    }
}
