using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the game's interface. Each UI element registers under its UITypes (UIRegister); ActivateUI hides
/// or shows all the elements of the given types for a requester, and a type stays hidden while any requester still
/// hides it. Panels are found by their tag; LockAllMenu/UnlockAllMenu tell the IMenuLockSubscribers to lock their
/// buttons.
/// </summary>
public class UIManager : ManagerBase<UIManager>
{
    private readonly Dictionary<string, GameObject> panels = new Dictionary<string, GameObject>();
    private readonly Dictionary<UITypes, List<GameObject>> clients = new Dictionary<UITypes, List<GameObject>>();
    private readonly Dictionary<UITypes, List<GameObject>> hiders = new Dictionary<UITypes, List<GameObject>>();
    private readonly HashSet<UITypes> hiddenTypes = new HashSet<UITypes>();
    private readonly List<ISubscriber> subscribers = new List<ISubscriber>();

    private int menuLockCount;

    private void Start()
    {
        Init();
    }

    public override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield break;
    }

    #region UI types

    public void RegisterClient(UITypes uiType, GameObject client)
    {
        List<GameObject> typeClients = GetList(clients, uiType);
        if (!typeClients.Contains(client))
        {
            typeClients.Add(client);
        }
        if (hiddenTypes.Contains(uiType))
        {
            SetClientVisible(client, false);
        }
    }

    public void UnregisterClient(UITypes uiType, GameObject client)
    {
        GetList(clients, uiType).Remove(client);
    }

    /// <summary>
    /// Shows (isActive) or hides the elements of the types (null or All: every type) but those in exceptionList,
    /// on behalf of the requester. A type is shown again only when every requester that hid it has shown it.
    /// </summary>
    public void ActivateUI(GameObject requester, List<UITypes> uiTypes, bool isActive = false, List<UITypes> exceptionList = null)
    {
        foreach (UITypes uiType in GetTypes(uiTypes))
        {
            if (exceptionList != null && exceptionList.Contains(uiType))
            {
                continue;
            }

            List<GameObject> typeHiders = GetList(hiders, uiType);
            if (isActive)
            {
                typeHiders.Remove(requester);
            }
            else if (!typeHiders.Contains(requester))
            {
                typeHiders.Add(requester);
            }

            bool isHidden = IsHidden(uiType);
            if (isHidden != hiddenTypes.Contains(uiType))
            {
                if (isHidden)
                {
                    hiddenTypes.Add(uiType);
                }
                else
                {
                    hiddenTypes.Remove(uiType);
                }
                foreach (GameObject client in GetList(clients, uiType).ToArray())
                {
                    SetClientVisible(client, !isHidden);
                }
            }
        }
    }

    private static IEnumerable<UITypes> GetTypes(List<UITypes> uiTypes)
    {
        if (uiTypes != null && !uiTypes.Contains(UITypes.All))
        {
            return uiTypes;
        }
        List<UITypes> allTypes = new List<UITypes>();
        foreach (UITypes uiType in Enum.GetValues(typeof(UITypes)))
        {
            if (uiType != UITypes.All)
            {
                allTypes.Add(uiType);
            }
        }
        return allTypes;
    }

    private bool IsHidden(UITypes uiType)
    {
        // a requester destroyed without showing the type again no longer hides it
        List<GameObject> typeHiders = GetList(hiders, uiType);
        typeHiders.RemoveAll(hider => hider == null && !ReferenceEquals(hider, null));
        return typeHiders.Count > 0;
    }

    private static void SetClientVisible(GameObject client, bool isVisible)
    {
        if (client == null)
        {
            return;
        }
        // a registered element slides out with its tween (from its place to outside the screen) and back
        UITweener tween = client.GetComponent<UITweener>();
        if (tween != null)
        {
            if (isVisible)
            {
                tween.PlayReverse();
            }
            else
            {
                tween.PlayForward();
            }
        }
        else
        {
            client.SetActive(isVisible);
        }
    }

    private static List<GameObject> GetList(Dictionary<UITypes, List<GameObject>> lists, UITypes uiType)
    {
        List<GameObject> list;
        if (!lists.TryGetValue(uiType, out list))
        {
            list = new List<GameObject>();
            lists.Add(uiType, list);
        }
        return list;
    }

    #endregion

    #region Panels

    public void AddPanel(string panelTag, GameObject panel)
    {
        panels[panelTag] = panel;
    }

    public void RemovePanel(string panelTag)
    {
        panels.Remove(panelTag);
    }

    /// <summary>
    /// The panel added under the tag, or else the object of the scene with that tag.
    /// </summary>
    public GameObject GetPanelByTag(string panelTag)
    {
        GameObject panel;
        if (panels.TryGetValue(panelTag, out panel) && panel != null)
        {
            return panel;
        }
        panel = GameObject.FindWithTag(panelTag);
        if (panel == null)
        {
            FluxCore.SingletonComponent<LogManager>.Instance.logWarning("No panel with tag " + panelTag, FluxCore.LogPriority.Normal, "UIManager", "GetPanelByTag");
        }
        return panel;
    }

    #endregion

    #region Menu lock

    public void LockAllMenu()
    {
        menuLockCount++;
        if (menuLockCount == 1)
        {
            NotifyMenuLock(true);
        }
    }

    public void UnlockAllMenu()
    {
        if (menuLockCount == 0)
        {
            return;
        }
        menuLockCount--;
        if (menuLockCount == 0)
        {
            NotifyMenuLock(false);
        }
    }

    private void NotifyMenuLock(bool isLocked)
    {
        foreach (ISubscriber subscriber in subscribers.ToArray())
        {
            IMenuLockSubscriber menuLockSubscriber = subscriber as IMenuLockSubscriber;
            UnityEngine.Object unityObject = subscriber as UnityEngine.Object;
            if (menuLockSubscriber != null && (ReferenceEquals(unityObject, null) || unityObject != null))
            {
                menuLockSubscriber.MenuLockRefreshed(isLocked);
            }
        }
    }

    public void AddDelegate(ISubscriber subscriber)
    {
        if (!subscribers.Contains(subscriber))
        {
            subscribers.Add(subscriber);
        }
    }

    public void RemoveDelegate(ISubscriber subscriber)
    {
        subscribers.Remove(subscriber);
    }

    #endregion
}
