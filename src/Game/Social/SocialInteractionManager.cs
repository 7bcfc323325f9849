using System.Collections;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using com.calnero.managers.rewardManager;

/// <summary>
/// Gifts between friends, sent as messages through the server: one gift a day to each friend, at most
/// sendGiftLimit gifts sent and receiveGiftLimit gifts received a day. A visit leaves the friend a visit gift,
/// once a day each. A gift claimed from the inbox pays giftRewards.
/// </summary>
public class SocialInteractionManager : ManagerBase<SocialInteractionManager>
{
    public int sendGiftLimit = 10;
    public int receiveGiftLimit = 20;
    public List<RewardData> giftRewards = new List<RewardData> { new RewardData((int)RewardType.Coin, 0, 10) };

    // Friends sent a gift (or a visit gift) today whose message the server has not answered yet.
    private readonly List<string> pendingGifts = new List<string>();
    private readonly List<string> pendingVisitGifts = new List<string>();

    private void Start()
    {
        Init();
    }

    public override IEnumerator InitializeManager()
    {
        yield return MessageManager.WaitForActivation();
        SetManagerReady();
    }

    public void SendGift(FriendInfo friendInfo)
    {
        if (friendInfo == null)
        {
            SingletonComponent<LogManager>.Instance.logError("friendInfo cannot be null", LogPriority.High, "SocialInteractionManager", "SendGift");
            return;
        }
        if (HasGiftSend(friendInfo.Id) || SendGiftLimitReached())
        {
            SingletonComponent<LogManager>.Instance.logWarning("Gift to " + friendInfo.Id + " refused: daily limit", LogPriority.Low, "SocialInteractionManager", "SendGift");
            return;
        }
        SendGiftMessage(friendInfo.Id, FluxMessageType.Gift, pendingGifts);
    }

    public void SendGiftToAll(List<FriendInfo> friends)
    {
        foreach (FriendInfo friendInfo in friends)
        {
            if (SendGiftLimitReached())
            {
                return;
            }
            if (!HasGiftSend(friendInfo.Id))
            {
                SendGift(friendInfo);
            }
        }
    }

    public void SendVisitGift(string friendId)
    {
        if (HasSentToday(friendId, FluxMessageType.VisitGift, pendingVisitGifts))
        {
            return;
        }
        SendGiftMessage(friendId, FluxMessageType.VisitGift, pendingVisitGifts);
    }

    // Whether the player sent the friend a gift today.
    public bool HasGiftSend(string friendId)
    {
        return HasSentToday(friendId, FluxMessageType.Gift, pendingGifts);
    }

    // The gifts and visit gifts the player received.
    public List<FluxMessageInfo> GetGiftMessages()
    {
        List<FluxMessageInfo> gifts = SingletonComponent<MessageManager>.Instance.GetReceivedMessages(FluxMessageType.Gift);
        gifts.AddRange(SingletonComponent<MessageManager>.Instance.GetReceivedMessages(FluxMessageType.VisitGift));
        return gifts;
    }

    // Claims a new gift of the inbox: once the server marks it claimed, it pays giftRewards. False when the gift was
    // claimed before or the day's limit of received gifts is reached.
    public bool ClaimGift(FluxMessageInfo message, int reasonId)
    {
        if (message == null || message.State != MessageState.NEW || ReceiveGiftLimitReached())
        {
            return false;
        }
        // Marked at once so that a second tap can't claim it while the server answers.
        message.State = MessageState.CLAIMED;
        SingletonComponent<MessageManager>.Instance.SetMessageState(message, MessageState.CLAIMED, claimed =>
        {
            if (claimed)
            {
                SingletonComponent<RewardManager>.Instance.CommitRewards(giftRewards, reasonId);
            }
            else
            {
                message.State = MessageState.NEW;
            }
        });
        return true;
    }

    public bool isVisitGift(FluxMessageInfo message)
    {
        return message != null && message.MessageType == FluxMessageType.VisitGift;
    }

    // Whether any of the friends can still be sent a gift today.
    public bool isAnyFriendAvailable(List<FriendInfo> friends)
    {
        return friends.Exists(f => !HasGiftSend(f.Id));
    }

    public bool SendGiftLimitReached()
    {
        return SingletonComponent<MessageManager>.Instance.GetSentMessages(FluxMessageType.Gift, true).Count + pendingGifts.Count >= sendGiftLimit;
    }

    public bool ReceiveGiftLimitReached()
    {
        return SingletonComponent<MessageManager>.Instance.GetReceivedMessages(FluxMessageType.Gift, true).Count >= receiveGiftLimit;
    }

    private bool HasSentToday(string friendId, FluxMessageType giftType, List<string> pending)
    {
        string playerId = friendId.Split('.')[0];
        return pending.Exists(id => id.Split('.')[0] == playerId)
            || SingletonComponent<MessageManager>.Instance.GetSentMessages(giftType, true).Exists(m => m.receiverId.Split('.')[0] == playerId);
    }

    private void SendGiftMessage(string friendId, FluxMessageType giftType, List<string> pending)
    {
        pending.Add(friendId);
        FluxCommonData commonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
        FluxInboxMessage gift = new FluxInboxMessage();
        gift.MessageContext = commonData != null ? commonData.EvlevoName : string.Empty;
        SingletonComponent<MessageManager>.Instance.SendMessage(gift, friendId, giftType, sent =>
        {
            pending.Remove(friendId);
            SingletonComponent<LogManager>.Instance.log(giftType + (sent ? " sent to " : " not sent to ") + friendId, LogPriority.Low, "SocialInteractionManager", "SendGiftMessage");
        });
    }
}
