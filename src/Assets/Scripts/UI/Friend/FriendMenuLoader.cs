/*
 * Fills the friend popup's grid. Start first adds one Facebook entry chosen by connection state,
 * waits for VisitManager to activate, then adds a button for each friend. It skips celebrities and
 * any friend whose game name equals the CheatKey setting. NPC friends come first and then everyone
 * else, each group by descending home value. Two frames later every grid child is reactivated and
 * the grid repositioned, because the entries hide themselves in their own Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.Social;
using UnityEngine;

public class FriendMenuLoader : BaseUI, IFriendSubscriber
{
    public InactiveGameObjectStorage inactiveStorage;
    private UIPanel parentPanel;
    private UIGrid grid;

    /// <summary>
    /// Repositions the child grid after destroying the item so no gap remains.
    /// </summary>
    public void RemoveMenuItem(GameObject menuItem)
    {
        NGUITools.Destroy(menuItem);
        gameObject.GetComponentInChildren<UIGrid>().Reposition();
    }

    private IEnumerator Start()
    {
        Init();

        grid = gameObject.GetComponentInChildren<UIGrid>();
        parentPanel = gameObject.GetComponentInParent<UIPanel>();

        // A needed reconnect takes precedence; otherwise an inactive Facebook connection gets the
        // connect entry and an active one the add entry.
        if (SingletonComponent<SocialApiManager>.Instance.facebook.isReconnectNeeded)
        {
            LoadFbReconnectButton();
        }
        else if (!SingletonComponent<SocialApiManager>.Instance.facebook.IsActive)
        {
            LoadFbConnectButton();
        }
        else
        {
            LoadFbAddButton();
        }

        yield return StartCoroutine(ManagerBase<VisitManager>.WaitForActivation());

        LoadFriends();
    }

    /// <summary>
    /// The fields are set right after the prefab is added, so they are in place when the button's
    /// Start runs. Its panel depth is one above the parent panel so it draws on top.
    /// </summary>
    private void CreateFriendButton(FriendInfo fInfo)
    {
        var friend = grid.gameObject.AddChild("Prefabs/Menu/Friend/FriendPopUpButton");
        friend.SetActive(true);
        var button = NGUITools.AddMissingComponent<FriendButtonUI>(friend);
        button.friendInfo = fInfo;
        button.isNpc = ManagerBase<CustomEvlevoManager>.Instance.npcCollection.IsNpc(fInfo.Id);
        NGUITools.AddMissingComponent<UIPanel>(friend).depth = parentPanel.depth + 1;
    }

    private void LoadFbAddButton()
    {
        var fbAdd = grid.gameObject.AddChild("Prefabs/Menu/Friend/FriendFacebookAdd");
        fbAdd.SetActive(true);
        if (fbAdd.GetComponent<UIPanel>() != null)
            fbAdd.GetComponent<UIPanel>().depth = parentPanel.depth + 1;
    }

    private void LoadFbConnectButton()
    {
        var fbConnect = grid.gameObject.AddChild("Prefabs/Menu/Friend/FriendFacebookConnect");
        fbConnect.SetActive(true);
        if (fbConnect.GetComponent<UIPanel>() != null)
            fbConnect.GetComponent<UIPanel>().depth = parentPanel.depth + 1;
    }

    private void LoadFbReconnectButton()
    {
        var fbReconnect = grid.gameObject.AddChild("Prefabs/Menu/Friend/FriendFacebookReconnect");
        fbReconnect.SetActive(true);
        if (fbReconnect.GetComponent<UIPanel>() != null)
            fbReconnect.GetComponent<UIPanel>().depth = parentPanel.depth + 1;
    }

    private void LoadFriends()
    {
        var cheatKey = ManagerBase<GameManager>.Instance.GetGameSettingString(("CheatKey"));
        var friendStoreController = SingletonComponent<FriendManager>.Instance.LoadAllFriends().FindAll(f => f.CommonData.EvlevoName != cheatKey && !ManagerBase<CustomEvlevoManager>.Instance.celebrityCollection.IsCelebrity(f.Id));
        // OrderBy then Reverse puts the highest home value first, and equal values appear in
        // reverse list order; e.g. NPCs worth 50 and 10 and players worth 300 and 20 come out as
        // 50, 10, 300, 20.
        foreach(var friend in friendStoreController.OrderBy(f => f.CommonData.GetHomeValue()).Reverse()) {
            if (ManagerBase<CustomEvlevoManager>.Instance.npcCollection.IsNpc(friend.Id))
            {
                CreateFriendButton(friend);
            }
        }

        foreach (var friend in friendStoreController.OrderBy(f => f.CommonData.GetHomeValue()).Reverse())
        {
            if (!ManagerBase<CustomEvlevoManager>.Instance.npcCollection.IsNpc(friend.Id))
            {
                CreateFriendButton(friend);
            }
        }

        StartCoroutine(RefreshDynamicDisplayer());
    }

    private IEnumerator RefreshDynamicDisplayer()
    {
        // Waits two frames so each new entry's Start, which deactivates it, has run before
        // everything is switched back on.
        yield return new WaitForFrame(2);
        foreach(Transform friend in grid.transform)
        {
            friend.gameObject.SetActive(true);
        }

        grid.Reposition();
    }

    public void CancelSubscription()
    {
        if (SingletonComponent<FriendManager>.IsManagerActive())
        {
            SingletonComponent<FriendManager>.Instance.RemoveDelegate(this);
        }
    }

    public void FriendAdded(FriendInfo friendInfo)
    {
    }

    /// <summary>
    /// Only logs the removal as an error; the grid is left unchanged.
    /// </summary>
    public void FriendRemoved(FriendInfo friendInfo)
    {
        Debug.LogError("FriendMenuLoader --> FriendRemoved --> " + friendInfo.Id);
    }

    public void Subscribe()
    {
        SingletonComponent<FriendManager>.Instance.AddDelegate(this);
    }
}
