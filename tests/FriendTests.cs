/*
 * Tests the friend, message, gift, community, relation and social-login managers by switching them
 * on and stepping EngineLoop frames until their callbacks or readiness checks pass. xUnit builds a
 * new instance for each test, so the constructor gives every test its own temporary data folder
 * and a reset loop, and saved friends and messages never carry over. StartPlayer switches the
 * managers on and waits until they are ready. StartPlayerAs quits and resets the loop and changes
 * the unique identifier before starting again. That lets one test restart as the same player, or
 * as another player, on the same data folder. AddSecondPlayer must run after StartPlayer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using FluxServer;
using UnityEngine;
using Xunit;

public class FriendTests
{
    /// <summary>
    /// The part before the dot, 1000, is what GetIntId is expected to return and what IsFriend and
    /// StartPlayerAs are given in the tests below.
    /// </summary>
    private const string SecondPlayer = "1000.pockieland";

    public FriendTests()
    {
        EngineLoop.Reset();
        // A GUID in the folder name keeps each test's saved player data apart from every other
        // run.
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "friends-" + Guid.NewGuid().ToString("N")));
    }

    // What the first scene does for the social managers: the connection comes up, the friend list is saved to
    // the player's data, messages and gifts are switched on.
    private static void StartPlayer()
    {
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Rel, XmlSourceType.Bundle, "");
        ConnectionManager.Instance.enabled = true;
        FriendManager.Instance.enableSaveToPlayerData = true;
        MessageManager.Instance.enabled = true;
        SocialInteractionManager.Instance.enabled = true;
        // RunUntil steps at most 100 frames; a false result means the managers were not ready in
        // time, and the assert fails the test.
        Assert.True(EngineLoop.RunUntil(() => FriendManager.Instance.IsReady() && SocialInteractionManager.Instance.IsReady(), 100));
    }

    private static void StartPlayerAs(string playerId)
    {
        // The data folder is left as it is, so the restarted managers see what the previous run
        // saved under the new identifier.
        EngineLoop.Quit();
        EngineLoop.Reset();
        FluxManager.ChangeFluxUniqueIdentifier(playerId);
        StartPlayer();
    }

    private static FriendInfo AddSecondPlayer()
    {
        FriendManager.Instance.AddFriend(SecondPlayer);
        bool updated = false;
        // The callback only sets a flag; RunUntil then steps up to 10 frames waiting for it before
        // GetFriend reads the filled-in details.
        FriendManager.Instance.UpdateFriendDetails(() => updated = true);
        Assert.True(EngineLoop.RunUntil(() => updated, 10));
        return FriendManager.Instance.GetFriend(SecondPlayer);
    }

    [Fact]
    public void SecondPlayerAddedAsFriendIsListedAgainOnTheNextStart()
    {
        StartPlayer();
        string me = FluxManager.Instance.client.appuid;
        Assert.Empty(FriendManager.Instance.LoadAllFriends());

        AddSecondPlayer();
        // The extra frames come before the restart, so the friend list has been through the frames
        // that follow the add before it must be reloaded.
        EngineLoop.RunFrames(2);
        // Same identifier, same folder: the friend has to come back from saved data, with its id,
        // numeric id, name and home value.
        StartPlayerAs(me);

        FriendInfo friend = Assert.Single(FriendManager.Instance.LoadAllFriends());
        Assert.Equal(SecondPlayer, friend.Id);
        Assert.Equal(1000, friend.GetIntId());
        Assert.Equal("Lina", friend.CommonData.EvlevoName);
        Assert.Equal(960, friend.CommonData.GetHomeValue());
        Assert.True(FriendManager.Instance.IsFriend("1000"));
    }

    [Fact]
    public void DailySendLimitStopsGiftsToEveryFriend()
    {
        StartPlayer();
        FriendInfo friend = AddSecondPlayer();
        // A limit of 1 with a single friend means one SendGiftToAll uses it up; afterwards no
        // friend is available, while the separate receive limit stays untouched.
        SocialInteractionManager.Instance.sendGiftLimit = 1;
        Assert.True(SocialInteractionManager.Instance.isAnyFriendAvailable(FriendManager.Instance.LoadAllFriends()));

        SocialInteractionManager.Instance.SendGiftToAll(FriendManager.Instance.LoadAllFriends());
        EngineLoop.RunFrames(3);

        Assert.True(SocialInteractionManager.Instance.SendGiftLimitReached());
        Assert.False(SocialInteractionManager.Instance.isAnyFriendAvailable(FriendManager.Instance.LoadAllFriends()));
        Assert.False(SocialInteractionManager.Instance.ReceiveGiftLimitReached());
    }

    [Fact]
    public void UnknownPlayerHasNoMemberData()
    {
        StartPlayer();
        bool answered = false;
        // Starts non-null so that Assert.Null below shows the callback delivered null, not that it
        // never ran.
        FluxUserData userData = new FluxUserData("x", null);

        CommunityManager.Instance.GetCommunityMemberData("999999.pockieland", new List<string> { FluxMetaDataType.Room1 }, data => { userData = data; answered = true; });
        EngineLoop.RunUntil(() => answered, 10);

        Assert.True(answered);
        Assert.Null(userData);
    }

    /// <summary>
    /// Records what MessageManager reports to its delegates; the subscription methods do nothing
    /// because only the two callbacks are checked.
    /// </summary>
    private class MessageListener : IMessageSubscriber
    {
        public readonly List<FluxMessageType> sent = new List<FluxMessageType>();
        public readonly List<FluxMessageInfo> arrived = new List<FluxMessageInfo>();

        public void MessageArrived(List<FluxMessageInfo> messageList) { arrived.AddRange(messageList); }
        public void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType messageType) { sent.Add(messageType); }
        public void Subscribe() { }
        public void CancelSubscription() { }
    }

    [Fact]
    public void TextToAFriendIsInTheirHistoryAndArrivesWhileTheyPlay()
    {
        StartPlayer();
        string me = FluxManager.Instance.client.appuid;
        AddSecondPlayer();
        var listener = new MessageListener();
        MessageManager.Instance.AddDelegate(listener);

        MessageManager.Instance.SendMessage(new FluxInboxMessage { MessageContext = "Hi Lina" }, SecondPlayer, FluxMessageType.TEXT, null);
        EngineLoop.RunFrames(3);

        // A TEXT send is reported to delegates as msg_type_personal.
        Assert.Equal(new List<FluxMessageType> { FluxMessageType.msg_type_personal }, listener.sent);
        // The restart as 1000 is followed by a fresh listener, so arrived holds only what comes in
        // while that player is signed in.
        StartPlayerAs("1000");
        listener = new MessageListener();
        MessageManager.Instance.AddDelegate(listener);
        FluxMessageInfo text = Assert.Single(MessageManager.Instance.GetMessagesBetweenFriend(me));
        Assert.Equal("Hi Lina", text.MessageContext);

        // OpenSession hands back a device id through its out parameter, and SendMessage uses it
        // with the sender's id to push a message to 1000.
        var server = new FluxGameServer(Path.Combine(Application.persistentDataPath, "..", "FluxServer"));
        string otherDevice;
        server.OpenSession(me, out otherDevice);
        server.SendMessage(me, otherDevice, new FluxServerMessage { ReceiverId = "1000", Type = "msg_type_personal", Context = "Still there?", State = "NEW" });
        // Allows up to 2000 frames for the message to reach the listener.
        Assert.True(EngineLoop.RunUntil(() => listener.arrived.Count > 0, 2000));
        Assert.Equal("Still there?", Assert.Single(listener.arrived).MessageContext);
    }

    [Fact]
    public void RelationLevelFollowsThePointsOfItsType()
    {
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Rel, XmlSourceType.Bundle, "");
        RelationCollection relations = null;
        AssetBundleManager.Instance.LoadCollectionAsyncFromXml<RelationCollection>("Relations", loaded => relations = loaded);
        Assert.True(EngineLoop.RunUntil(() => relations != null, 5));
        Relation friend = relations.Relations.Find(r => r.Type == RelationType.Friend);
        var info = new RelationInfo();

        // With no points the friend relation has no level. At 30 points it gives level 2 and at 29
        // level 1, so 30 is the step. At 29 the acquaintance relation gives level 0.
        Assert.Null(friend.GetLevel(info));
        info.FriendPoint = 30;
        Assert.Equal(2, friend.GetLevel(info).Level);
        info.FriendPoint = 29;
        Assert.Equal(1, friend.GetLevel(info).Level);
        Assert.Equal(0, relations.Relations.Find(r => r.Type == RelationType.Acquiantance).GetLevel(info).Level);
        Assert.Equal(60, relations.GetLevelLimit(RelationType.Friend));
        Assert.Equal(60, relations.LevelLimits[RelationType.Romance]);
    }

    [Fact]
    public void FacebookStandInIsNotSignedInAndHasNoFriends()
    {
        SocialApiManager.Instance.AddDelegate(new VendorController(new VendorHandler()));
        bool finished = false;
        List<FriendSocialData> friends = null;

        // Nothing steps frames between these calls and the asserts, so the finish callback and the
        // friend list must be delivered before the calls return.
        VendorController.StartVendorConnection(VendorType.Facebook, false, () => finished = true);
        SocialApiManager.Instance.GetSocialFriends(VendorType.Facebook, list => friends = list, true, SocialFriendType.Invitable);

        Assert.True(finished);
        Assert.False(SocialApiManager.Instance.facebook.IsActive);
        Assert.False(SocialApiManager.Instance.IsSocialApiActive(typeof(FluxCore.Social.Facebook.FacebookApi)));
        Assert.Null(SocialApiManager.Instance.facebook.VendorUserId);
        Assert.Empty(friends);
    }
}
