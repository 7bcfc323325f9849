using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;
using Xunit;

// The friend jobs, tried as the player does them after the game has booted: the second player of the server's
// sample data ("Lina", 1000) is added as a friend, sent a gift, visited and interacted with.
public class FriendJobTests
{
    private const string Lina = "1000.pockieland";
    private readonly string dataFolder = GameStart.NewDataFolder();

    public FriendJobTests()
    {
        GameStart.Boot(dataFolder);
    }

    // What the "add friend" button of the id card does.
    private static void AddLina()
    {
        bool added = false;
        FriendHelper.AddFriend(Lina, null, () => added = true, null);
        EngineLoop.RunFrames(3);
        Assert.True(added);
    }

    // The friend pop-up as its prefab holds it (its close button, and the friend menu with its grid), opened: the friend's row.
    private static FriendButtonUI RowInTheFriendMenu(string friendId = Lina)
    {
        FriendPopUp popUp = GameStart.PopUp<FriendPopUp>();
        popUp.closeButton = NGUITools.AddChild(popUp.gameObject).AddComponent<UIButton>();
        popUp.closeButton.gameObject.AddComponent<UIPlayTween>();
        GameObject menu = NGUITools.AddChild(popUp.gameObject);
        menu.AddComponent<FriendMenuLoader>();
        NGUITools.AddChild(menu).AddComponent<UIGrid>();
        popUp.gameObject.SetActive(true);
        EngineLoop.RunFrames(5);
        return menu.GetComponentsInChildren<FriendButtonUI>(true).Single(row => row.friendInfo.Id == friendId);
    }

    // The visit button of the friend's row in the friends list.
    private static void Visit(string friendId = Lina)
    {
        RowInTheFriendMenu(friendId).VisitFriend();
        Assert.True(EngineLoop.RunUntil(() => VisitManager.Instance.activeFriendUserData != null && VisitManager.Instance.IsVisitMode(), 300));
    }

    [Fact]
    public void SecondPlayerIsAddedAsFriendAndListed()
    {
        Assert.Empty(FriendHelper.GetAllFriends());

        AddLina();

        FriendInfo friend = Assert.Single(FriendHelper.GetAllFriends());
        Assert.Equal(Lina, friend.Id);
        Assert.Equal("Lina", friend.CommonData.EvlevoName);
        Assert.Equal(RelationType.Acquiantance, VisitManager.Instance.GetCurrentRelationLevel(Lina).Type);
        Assert.Equal("Lina", RowInTheFriendMenu().friendInfo.CommonData.EvlevoName);
    }

    [Fact]
    public void GiftIsInTheFriendsInboxAndASecondGiftTheSameDayIsRefused()
    {
        string me = FluxManager.Instance.client.appuid;
        DataManager.Instance.GetFluxData<FluxCommonData>("Common").EvlevoName = "Mia";
        AddLina();
        FriendButtonUI row = RowInTheFriendMenu();

        row.SendGift();
        EngineLoop.RunFrames(3);
        row.SendGift();
        EngineLoop.RunFrames(3);

        Assert.True(SocialInteractionManager.Instance.HasGiftSend(Lina));
        Assert.Single(MessageManager.Instance.GetSentMessages(FluxMessageType.Gift, true));
        EngineLoop.Quit();
        FluxManager.ChangeFluxUniqueIdentifier("1000");
        GameStart.Boot(dataFolder);
        FluxMessageInfo gift = Assert.Single(SocialInteractionManager.Instance.GetGiftMessages());
        Assert.Equal(me + ".pockieland", gift.senderId);
        Assert.Equal("Mia", gift.MessageContext);
        Assert.Equal(MessageState.NEW, gift.State);
        Assert.False(SocialInteractionManager.Instance.isVisitGift(gift));

        // Lina's inbox lists it; she opens it, then taps it again
        InboxMessageButtonUI giftRow = Assert.Single(OpenInbox().GetComponentsInChildren<InboxMessageButtonUI>());
        Assert.Same(gift, giftRow.message);
        int coins = InventoryManager.Instance.Coin;
        giftRow.OpenGift();
        EngineLoop.RunFrames(3);
        giftRow.OpenGift();
        EngineLoop.RunFrames(3);
        Assert.Equal(coins + 10, InventoryManager.Instance.Coin);
        Assert.Equal(MessageState.CLAIMED, gift.State);
        Assert.Equal(1, giftRow.currentState);

        // after a restart she keeps her level, and her row of the opened gift still reads opened
        EngineLoop.Quit();
        GameStart.Boot(dataFolder);
        Assert.Equal(5, LevelManager.Instance.Level);
        Assert.Equal(1, Assert.Single(OpenInbox().GetComponentsInChildren<InboxMessageButtonUI>()).currentState);
    }

    // a visit gift that arrives while the inbox is open and empty gets its row, and the empty panel goes
    [Fact]
    public void AVisitGiftArrivingInTheOpenEmptyInboxIsListed()
    {
        InboxMenuLoader inbox = OpenInbox();
        Assert.True(inbox.emptyInboxPanel.activeSelf);
        inbox.MessageArrived(new List<FluxMessageInfo> { new FluxMessageInfo { MessageType = FluxMessageType.VisitGift, senderId = Lina } });
        Assert.Single(inbox.GetComponentsInChildren<InboxMessageButtonUI>());
        Assert.False(inbox.emptyInboxPanel.activeSelf);
    }

    // The inbox tab as its prefab holds it (its empty and message panels, claim-all and send-all buttons, and the scroll
    // view with its table), opened.
    private static InboxMenuLoader OpenInbox()
    {
        var inbox = new GameObject("Inbox");
        inbox.SetActive(false);
        InboxMenuLoader loader = inbox.AddComponent<InboxMenuLoader>();
        loader.emptyInboxPanel = NGUITools.AddChild(inbox);
        loader.messagePanel = NGUITools.AddChild(inbox);
        loader.claimAll = NGUITools.AddChild(inbox).AddComponent<UIButton>();
        loader.sendAll = NGUITools.AddChild(inbox).AddComponent<UIButton>();
        GameObject scrollView = NGUITools.AddChild(loader.messagePanel);
        scrollView.AddComponent<UIScrollView>();
        NGUITools.AddChild(scrollView).AddComponent<UITable>();
        inbox.SetActive(true);
        EngineLoop.RunFrames(3);
        return loader;
    }

    // The send-message pop-up as its prefab holds it (close and send buttons with their tweens, title, text input and
    // the message history with its table), opened on Lina.
    private static SendMessagePopUp MessageLina()
    {
        SendMessagePopUp popUp = GameStart.PopUp<SendMessagePopUp>();
        GameObject root = popUp.gameObject;
        popUp.popUpData = new SendMessagePopUp.PopUpData { Friend = FriendManager.Instance.GetFriend(Lina) };
        popUp.closeButton = NGUITools.AddChild(root).AddComponent<UIButton>();
        popUp.sendButton = NGUITools.AddChild(root).AddComponent<UIButton>();
        popUp.closeButton.gameObject.AddComponent<UIPlayTween>();
        popUp.sendButton.gameObject.AddComponent<UIPlayTween>();
        popUp.title = NGUITools.AddChild(root).AddComponent<UILabel>();
        NGUITools.AddChild(root).AddComponent<UIInput>();
        GameObject history = NGUITools.AddChild(root);
        history.AddComponent<SendMessageHistoryLoader>().table = NGUITools.AddChild(history).AddComponent<UITable>();
        history.AddComponent<UIScrollView>();
        root.SetActive(true);
        EngineLoop.RunFrames(2);
        return popUp;
    }

    [Fact]
    public void ATextSentToLinaShowsInTheHistoryWithHer()
    {
        AddLina();
        SendMessagePopUp popUp = MessageLina();

        popUp.GetComponentInChildren<UIInput>().value = "Hello Lina";
        EventDelegate.Execute(popUp.sendButton.onClick);
        EngineLoop.RunFrames(3);
        popUp.CloseButtonClicked();

        SendMessagePopUpMessageUI line = Assert.Single(MessageLina().GetComponentsInChildren<SendMessagePopUpMessageUI>());
        Assert.Equal("Hello Lina", line.messageInfo.MessageContext);
    }

    [Fact]
    public void VisitLoadsTheFriendsRoom()
    {
        AddLina();

        Visit();

        Assert.Equal(Lina, VisitManager.Instance.activeFriendId);
        FluxRoomData room = VisitManager.Instance.activeFriendUserData.GetUserData<FluxRoomData>(FluxMetaDataType.Room1);
        Assert.Equal(8, room.Width);
        Assert.Equal("decor_bed_single", room.Decors["1"].Name);
        Assert.Equal(10, VisitManager.Instance.activeFriendUserData.GetUserData<FluxCharacterPartsData>(FluxMetaDataType.CharacterParts).ActiveCustomizableItems.Count);
        Assert.Equal("Lina", VisitManager.Instance.GetHouseOwnerName(true));
        Assert.Equal(1000, VisitManager.Instance.GetActiveFriendId());

        // her house, entered, holds her decorations
        RoomController house = GameStart.EnterHouse();
        Assert.True(EngineLoop.RunUntil(() => house.GetComponentsInChildren<DecorationItemController>().Length == room.Decors.Count, 300));
        Assert.Contains(house.GetComponentsInChildren<DecorationItemController>(), d => d.decorationId == 4001);
    }

    // In the visited house the player taps the friend and picks the interaction from the panel this opens (the character's
    // FSM keeps its id, hers the animation she plays) and her FriendInteractionController plays it while her idle loop
    // runs; when it ends the visit reward is asked for and the relation applied.
    private static void InteractWithFriend(int interactionId)
    {
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<FriendInteractionController>() != null, 300));
        FriendInteractionController friend = Object.FindObjectOfType<FriendInteractionController>();
        EngineLoop.RunFrames(2);
        friend.HandleCharacterInput(new Touch { phase = TouchPhase.Began }, CharacterPartInputReceiver.PartType.Head);
        GameStart.NoMissingSprite(() =>
        {
            friend.HandleCharacterInput(new Touch { phase = TouchPhase.Ended }, CharacterPartInputReceiver.PartType.Head);
            EngineLoop.RunFrames(2);
        });
        FriendInteractionActionButton[] actions = Object.FindObjectOfType<FriendInteractionUI>().GetComponentsInChildren<FriendInteractionActionButton>();
        Assert.Equal(VisitManager.Instance.GetInteractionsForActiveFriend(), actions.Select(a => a.interaction));
        actions.Single(a => a.interaction.Id == interactionId).ButtonClicked();
        friend.FriendInteraction(friend.gameObject.GetPlayMakerFsm().FsmVariables.GetFsmString("FriendAnimation").Value);
        EngineLoop.RunFrames(3);
    }

    // The friend pop-up's celebrity tab as its prefab holds it (its close button, and the celebrity menu with its grid),
    // opened: the celebrities' rows.
    private static CelebrityButtonUI[] CelebritiesInTheFriendPopUp()
    {
        FriendPopUp popUp = GameStart.PopUp<FriendPopUp>();
        popUp.closeButton = NGUITools.AddChild(popUp.gameObject).AddComponent<UIButton>();
        popUp.closeButton.gameObject.AddComponent<UIPlayTween>();
        GameObject menu = NGUITools.AddChild(popUp.gameObject);
        NGUITools.AddChild(menu).AddComponent<UIGrid>();
        menu.AddComponent<CelebrityMenuLoader>();
        popUp.gameObject.SetActive(true);
        EngineLoop.RunFrames(3);
        return menu.GetComponentsInChildren<CelebrityButtonUI>(true);
    }

    [Fact]
    public void CelebritiesAreListedOneRefusedAndAnUnlockedOneVisited()
    {
        LevelManager.Instance.AddExperience(LevelManager.Instance.GetLevelInfo(3).Experience, 1408000);
        CelebrityButtonUI[] rows = GameStart.NoMissingSprite(CelebritiesInTheFriendPopUp);
        Assert.Equal(new[] { 1, 2, 3 }, rows.Select(row => row.celebrityInfo.Id));
        Assert.All(rows, row => Assert.Equal(1, row.currentState));

        // Rocco needs level 5; Stella, level 3
        rows[1].UnlockCelebrity();
        rows[0].UnlockCelebrity();
        Assert.False(CustomEvlevoManager.Instance.activeCelebrityCollection.IsUnlocked(2));
        Assert.Equal(1, rows[1].currentState);
        Assert.Equal(0, rows[0].currentState);
        rows[0].VisitCelebrity();
        Assert.True(EngineLoop.RunUntil(() => VisitManager.Instance.activeFriendUserData != null && VisitManager.Instance.IsVisitMode(), 300));

        Assert.True(rows[0] == null);
        Assert.True(CustomEvlevoManager.Instance.activeCelebrityCollection.IsUnlocked(1));
        Assert.Equal("True", DataManager.Instance.GetFluxData<FluxCelebrityData>("Celebrity").UnlockedCelebrityList["1"]);
        Assert.Equal("91001.pockieland", VisitManager.Instance.activeFriendId);
        Assert.Equal("Stella's studio", VisitManager.Instance.activeFriendUserData.GetUserData<FluxRoomData>(FluxMetaDataType.Room1).DisplayName);
        Assert.Equal("Stella Star", VisitManager.Instance.GetHouseOwnerName(true));

        // her first chat pays her daily reward's 30 coins and the chat's 5
        GameStart.EnterHouse();
        int coins = InventoryManager.Instance.Coin;
        InteractWithFriend(2);
        Assert.Equal(coins + 30 + 5, InventoryManager.Instance.Coin);
    }

    // Mia, one of the game's own characters, is a friend from the start: visited from her row, she lists her actions when
    // tapped in her house.
    [Fact]
    public void AnNpcVisitedListsHerActionsWhenTapped()
    {
        Visit("90001.pockieland");
        GameStart.EnterHouse();

        InteractWithFriend(2);
    }

    [Fact]
    public void InteractionRaisesTheFriendsRelationPoints()
    {
        AddLina();
        Visit();
        GameStart.EnterHouse();

        InteractWithFriend(2);
        InteractWithFriend(1);

        // the chat's 2 friend points and 1 romance point, and the wave's 2 friend points
        RelationInfo relation = VisitManager.Instance.GetFriendRelationInfo(Lina);
        Assert.Equal(4, relation.FriendPoint);
        Assert.Equal(1, relation.RomancePoint);
        FluxRelationInfoData saved = DataManager.Instance.GetFluxData<FluxRelationInfosData>("RelationInfos").RelationInfoDict["1000"];
        Assert.Equal(4, saved.FriendPoint);
    }

    // Lina's id card, as the passport button of her info panel opens it in her house (EvlevoPassport, as its prefab holds
    // it: a widget for each of its buttons, labels, icons and the grid of her best skills, and its relation group): a friend visited has neither
    // the add-friend nor the visit button, and she is held while it is open.
    [Fact]
    public void LinasIdCardInHerHouseShowsHerAsAFriend()
    {
        AddLina();
        Visit();
        GameStart.EnterHouse();
        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<FriendInteractionController>() != null, 300));
        GameObject lina = Object.FindObjectOfType<FriendInteractionController>().gameObject;

        EvlevoIdCardUI card = GameStart.PopUp<EvlevoIdCardUI>();
        GameObject root = card.gameObject;
        card.popUpData = new EvlevoIdCardUI.PopUpData { TargetNpc = lina, CardInfo = new EvlevoIdCardInfo(Lina, FriendManager.Instance.GetFriend(Lina).CommonData) };
        foreach (System.Reflection.FieldInfo field in typeof(EvlevoIdCardUI).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
        {
            if (typeof(Component).IsAssignableFrom(field.FieldType) && field.GetValue(card) == null)
            {
                field.SetValue(card, NGUITools.AddChild(root).AddComponent(field.FieldType));
            }
        }
        card.relationContent = NGUITools.AddChild(root);
        root.SetActive(true);
        EngineLoop.RunFrames(2);

        Assert.Equal("Lina", card.evlevoName.text);
        Assert.Equal("FriendCardFemale_icon", card.genderIcon.spriteName);
        Assert.False(card.addFriend.gameObject.activeSelf);
        Assert.False(card.visit.gameObject.activeSelf);
        lina.GetComponent<FriendInteractionController>().HandleCharacterInput(new Touch { phase = TouchPhase.Began }, CharacterPartInputReceiver.PartType.Head);
        lina.GetComponent<FriendInteractionController>().HandleCharacterInput(new Touch { phase = TouchPhase.Ended }, CharacterPartInputReceiver.PartType.Head);
        EngineLoop.RunFrames(2);
        Assert.Null(Object.FindObjectOfType<FriendInteractionUI>());
    }

    [Fact]
    public void TheVisitRewardIsPaidOnceAndStaysCollectedAfterARestart()
    {
        AddLina();
        Visit();
        GameStart.EnterHouse();
        int coins = InventoryManager.Instance.Coin;
        int experience = LevelManager.Instance.Experience;

        InteractWithFriend(2);
        InteractWithFriend(1);

        // 5 coins of the acquaintance's daily visit reward, once, 5 coins and 5 experience of the chat, 5 experience of the wave
        Assert.Equal(coins + 5 + 5, InventoryManager.Instance.Coin);
        Assert.Equal(experience + 5 + 5, LevelManager.Instance.Experience);
        EngineLoop.Quit();
        GameStart.Boot(dataFolder);
        Assert.False(VisitManager.Instance.IsVisitRewardAvailableForFriend(Lina));
    }

    // Rules the jobs rest on.

    private class RelationListener : IRelationSubscriber
    {
        public readonly List<RelationLevel> levels = new List<RelationLevel>();

        public void OnRelationChanged(string friendId, RelationLevel oldRelationLevel, RelationLevel newRelationLevel) { levels.Add(newRelationLevel); }
        public void OnRelationProgressChanged(string friendId, RelationInfo relationProgress) { }
        public void Subscribe() { }
        public void CancelSubscription() { }
    }

    [Fact]
    public void CrossingARelationLevelPaysItsRewardsOnlyTheFirstTime()
    {
        AddLina();
        Visit();
        var listener = new RelationListener();
        VisitManager.Instance.AddDelegate(listener);
        Interaction chat = VisitManager.Instance.GetInteractionById(2);
        int coins = InventoryManager.Instance.Coin;

        for (int i = 0; i < 5; i++)
        {
            VisitManager.Instance.InteractWithFriend(chat, Lina, 1205060, chat.Id);
        }
        EngineLoop.RunFrames(3);
        var impacts = new List<RelationImpact> { new RelationImpact { Type = RelationType.Friend, Impact = -1 } };
        VisitManager.Instance.ApplyRelationImpacts(impacts, Lina, 1205060);
        VisitManager.Instance.InteractWithFriend(chat, Lina, 1205060, chat.Id);

        Assert.Equal(new[] { 11, 1, 11 }, listener.levels.Select(l => l.Id));
        Assert.Equal(coins + 50, InventoryManager.Instance.Coin);
    }

    [Fact]
    public void RelationPointsStopAtTheLevelLimit()
    {
        AddLina();
        Visit();
        var impacts = new List<RelationImpact> { new RelationImpact { Type = RelationType.Enemy, Impact = 500 } };

        VisitManager.Instance.ApplyRelationImpacts(impacts, Lina, 1205060);

        Assert.Equal(VisitManager.Instance.GetRelationLevelLimit(RelationType.Enemy), VisitManager.Instance.GetFriendRelationInfo(Lina).EnemyPoint);
        Assert.Equal(33, VisitManager.Instance.GetCurrentRelationLevel(Lina).Id);
    }

    [Fact]
    public void FriendIsNotAddedOverTheLimit()
    {
        FriendManager.Instance.friendLimits[VendorType.CustomEvlevo] = 0;
        bool failed = false;

        FriendHelper.AddFriend(Lina, null, null, () => failed = true);
        EngineLoop.RunFrames(3);

        Assert.True(failed);
        Assert.Empty(FriendHelper.GetAllFriends());
        Assert.False(FriendManager.Instance.IsFriend("1000"));
    }
}
