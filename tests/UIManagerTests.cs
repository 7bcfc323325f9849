/*
 * Tests UIManager's hiding of UI types and its counting of menu locks. Each test resets the engine
 * loop so the singleton starts empty. UILocker and ActivateUI both hide the clients registered for
 * a type, and the tests show that a type stays hidden while any requester still hides it.
 * MenuLockListener subscribes through AddDelegate and records every lock refresh it is told of.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UIManagerTests
{
    public UIManagerTests()
    {
        EngineLoop.Reset();
    }

    private class MenuLockListener : MonoBehaviour, IMenuLockSubscriber
    {
        public readonly List<bool> changes = new List<bool>();

        public void Subscribe()
        {
            ManagerBase<UIManager>.Instance.AddDelegate(this);
        }

        public void CancelSubscription()
        {
            ManagerBase<UIManager>.Instance.RemoveDelegate(this);
        }

        public void MenuLockRefreshed(bool isLocked)
        {
            changes.Add(isLocked);
        }
    }

    [Fact]
    public void UILockerHidesItsTypesUntilDestroyedButNotTheExceptions()
    {
        var inventory = new GameObject("inventory");
        var questButton = new GameObject("questButton");
        ManagerBase<UIManager>.Instance.RegisterClient(UITypes.Inventory, inventory);
        ManagerBase<UIManager>.Instance.RegisterClient(UITypes.QuestButton, questButton);

        // QuestButton is passed as an exception, so only the other registered types are hidden.
        var locker = new GameObject("locker").AddComponent<UILocker>().Init(null, new List<UITypes> { UITypes.QuestButton });
        Assert.False(inventory.activeSelf);
        Assert.True(questButton.activeSelf);

        Object.Destroy(locker.gameObject);
        // Destroy is deferred to the end of the frame, so a frame must run before the hidden type
        // reappears.
        EngineLoop.RunFrame();
        Assert.True(inventory.activeSelf);
    }

    [Fact]
    public void TypeStaysHiddenWhileAnyRequesterHidesItAndNewClientsFollow()
    {
        UIManager manager = ManagerBase<UIManager>.Instance;
        var popUp = new GameObject("popUp");
        var panel = new GameObject("panel");
        var types = new List<UITypes> { UITypes.MainMenu };
        manager.ActivateUI(popUp, types, false);
        manager.ActivateUI(panel, types, false);

        var mainMenu = new GameObject("mainMenu");
        manager.RegisterClient(UITypes.MainMenu, mainMenu);
        // A client registered while its type is hidden is hidden at once.
        Assert.False(mainMenu.activeSelf);

        manager.ActivateUI(popUp, types, true);
        // popUp showing the type again is not enough while panel still hides it.
        Assert.False(mainMenu.activeSelf);

        // a requester destroyed without showing the type again no longer hides it
        Object.DestroyImmediate(panel);
        manager.ActivateUI(popUp, types, true);
        Assert.True(mainMenu.activeSelf);
    }

    [Fact]
    public void MenuIsUnlockedOnlyWhenEveryLockIsReleased()
    {
        var listener = new GameObject("menu").AddComponent<MenuLockListener>();
        listener.Subscribe();
        UIManager manager = ManagerBase<UIManager>.Instance;

        manager.LockAllMenu();
        manager.LockAllMenu();
        manager.UnlockAllMenu();
        // Two locks and one unlock give one notification: true, on the first lock.
        Assert.Equal(new List<bool> { true }, listener.changes);
        manager.UnlockAllMenu();
        manager.UnlockAllMenu();
        // The second unlock reports false. The extra third unlock adds nothing.
        Assert.Equal(new List<bool> { true, false }, listener.changes);
    }
}
