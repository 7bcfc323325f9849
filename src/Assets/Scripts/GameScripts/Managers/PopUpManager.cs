/*
 * Loads popup prefabs from Resources, preferring a portrait variant, and either shows them at once
 * or holds them in a sorted queue that a coroutine drains while no popup is open. CreatePopUp
 * fills in the meta and asks QueueOrLaunchPopuUp to choose between launching, queueing or
 * refusing, based on the prefab's flags and ShouldBlock. Open popups are kept in activePopUps,
 * sorted by NGUI panel depth, so the last entry is always the topmost. When the first popup opens,
 * the character is put into UI state and some menus may be hidden. ClosePopUp restores them once
 * the list is empty. At most one queue coroutine runs at a time, tracked by _popUpQueueChecker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopUpManager : ManagerBase<PopUpManager>
{
    /// <summary>
    /// When true, ShouldBlock is true whatever the other conditions are. Immediate popups are then
    /// queued or refused.
    /// </summary>
    public bool BlockPopUps;
    /// <summary>
    /// Stops only the queue coroutine from launching queued entries. Immediate popups are still
    /// governed by ShouldBlock.
    /// </summary>
    public bool BlockPopUpQueues;
    /// <summary>
    /// Makes IsPortraitMode false, so GetPopUpPrefab never tries the portrait folder.
    /// </summary>
    public bool ForceLandscape;
    /// <summary>
    /// Depth step between stacked popups. It is also the divisor that turns a depth into a Z offset
    /// in SetPositionFromDepth.
    /// </summary>
    private const int PopupMinDepth = 20;
    /// <summary>
    /// Z distance from the camera for one depth step of PopupMinDepth.
    /// </summary>
    public const float PopupMinZOrder = 2.5f;
    private Camera _cachedCamera;
    /// <summary>
    /// Non-null while CheckPopUpQueue is running. The coroutine sets it back to null when the queue
    /// empties.
    /// </summary>
    private Coroutine _popUpQueueChecker;
    /// <summary>
    /// Sorted ascending by UIPanel depth after every launch, so the last element is the topmost
    /// popup.
    /// </summary>
    private readonly List<PopUpBase> activePopUps = new List<PopUpBase>();
    /// <summary>
    /// Ordered by PopUpMeta's own ordering; CheckPopUpQueue dequeues from the front.
    /// </summary>
    private readonly SortedLinkedList<PopUpMeta> popUpQueue = new SortedLinkedList<PopUpMeta>();
    /// <summary>
    /// Menus hidden when the first popup opens with AutoHideUi, and shown again when the last popup
    /// closes.
    /// </summary>
    private readonly List<UITypes> affectedUIList = new List<UITypes> {UITypes.Inventory, UITypes.ExperinceMenu};

    public bool IsPortraitMode => !ForceLandscape && Screen.orientation == ScreenOrientation.Portrait;

    public int ActivePopUpCount => activePopUps.Count;

    /// <summary>
    /// PopUp lar minigame kullanildigini soyluyor
    /// </summary>
    public bool IsInMiniGame { get; set; }

    /// <summary>
    /// Consulted only while IsInMiniGame is true, through MiniGameBlockStatus.
    /// </summary>
    public bool MiniGameBlockPopUps { get; set; }

    private static Camera ActiveCamera
    {
        get
        {
            // Looks up the UICamera under the root once and caches it on the instance. The lookup
            // runs again if the cached camera has been destroyed.
            if (ManagerBase<PopUpManager>.Instance._cachedCamera == null)
            {
                ManagerBase<PopUpManager>.Instance._cachedCamera = Util.FindRoot().GetComponentInChildren<UICamera>().cachedCamera;
            }

            return ManagerBase<PopUpManager>.Instance._cachedCamera;
        }
    }

    private bool MiniGameBlockStatus
    {
        get { return ManagerBase<GameManager>.Instance.IsSceneChanging || MiniGameBlockPopUps; }
    }
  
    /// <summary>
    /// Ekrana popup basip basmamak icin kontrol burasi
    /// </summary>
    private bool GameBlockStatus
    {
        get
        {
            // Blocks during a scene change, or while the character is busy, unless the character
            // is already in UI state. CreatePopUpAndLaunch sets that state when the first popup
            // opens.
            return ManagerBase<GameManager>.Instance.IsSceneChanging ||
                   (ManagerBase<CharacterManager>.Instance.IsCharacterBusy() && !ManagerBase<CharacterManager>.Instance.IsInUiState());
        }
    }

    public bool ShouldBlock
    {
        get
        {
            // In a mini-game, the character-busy check is replaced by the MiniGameBlockPopUps
            // flag. A scene change blocks in both modes.
            return BlockPopUps || (IsInMiniGame ? MiniGameBlockStatus : GameBlockStatus);
        }
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Override this method to your initializing logic
    /// Don't forget to call SetManagerReady()
    /// </summary>
    public override IEnumerator InitializeManager()
    {
        SetManagerReady();
        yield return null;
    }

    /// <summary>
    /// Check is popup is Open.
    /// </summary>
    public bool IsOpen(string popUpName)
    {
        // Matches the GameObject name, which CreatePopUpAndLaunch sets to the popup name without
        // the clone suffix.
        return activePopUps.FindIndex(p => p.name == popUpName) != -1;
    }

    /// <summary>
    /// Check is popUp in queue
    /// </summary>
    public bool IsInQueue(string popUpName)
    {
        return popUpQueue.FirstOrDefault(p => p.PopUpName == popUpName) != null;
    }

    public void DeleteFromQueue(Predicate<PopUpMeta> condition)
    {
        // Affects only queued entries; popups that are already open are untouched.
        popUpQueue.Remove(condition);
    }

    public void DeleteFromQueue(string popUpName)
    {
        DeleteFromQueue(meta => meta.PopUpName == popUpName);
    }

    /// <summary>
    /// Launch a popup with given popupName
    /// </summary>
    /// <param name="popUpName">Name of the popup prefab to launch</param>
    /// <param name="metaData">PopupMetaData for configuring prefab and dependencies</param>
    /// <returns>returns true if popup is successfully created or queued. If popup is not created or queued, then returns false.</returns>
    public bool CreatePopUp(string popUpName, PopUpMeta metaData = null, string source = null, object sourceType = null)
    {
        // Null when the prefab is missing or has no PopUpBase. Nothing is then queued and the call
        // returns false.
        var prefab = GetPopUpPrefab(popUpName)?.GetComponent<PopUpBase>();
        if (prefab == null)
            return false;
        // Defaults are created so the lines below can always write into metaData.Data.
        if (metaData == null)
        {
            metaData = new PopUpMeta();
        }

        if (metaData.Data == null)
        {
            metaData.Data = new PopUpDataBase();
        }

        // The caller's meta object is changed in place, and the name overrides whatever it held.
        metaData.PopUpName = popUpName;
        if (!string.IsNullOrEmpty(source))
        {
            metaData.Data.Source = source;
        }

        if (sourceType != null)
        {
            metaData.Data.SourceType = sourceType;
        }

        // ShouldBlock is read once, at call time. A queued popup is re-checked later by
        // CheckPopUpQueue.
        return QueueOrLaunchPopuUp(metaData, prefab.activateImmediately, prefab.queable, ShouldBlock);
    }

    /// <summary>
    /// Not blocked and immediate: launch now. Otherwise, if queueable: queue it, which also covers
    /// an immediate popup that is currently blocked. Otherwise: play the busy tween and return
    /// false. Example: immediate, not queueable, blocked gives false.
    /// </summary>
    private bool QueueOrLaunchPopuUp(PopUpMeta metaData, bool isActiveImmediate, bool isQueuable, bool isBlocked = false)
    {
        var isPopUpCreated = true;
        if (!isBlocked && isActiveImmediate)
        {
            CreatePopUpAndLaunch(metaData);
        }
        else if (isQueuable)
        {
            AddToPopUpQueue(metaData);
        }
        else
        {
            TweenHelper.CreateBusyTween();
            isPopUpCreated = false;
        }

        return isPopUpCreated;
    }

    private void AddToPopUpQueue(PopUpMeta meta)
    {
        // A drain coroutine starts only if none is running, so queued entries are never launched
        // twice in parallel.
        popUpQueue.Add(meta);
        if (_popUpQueueChecker == null)
        {
            _popUpQueueChecker = StartCoroutine(CheckPopUpQueue());
        }
    }

    public static void SetPositionFromDepth(Transform t, int depth)
    {
        // The float cast avoids integer division. Depth 10 gives 10/20*2.5 = 1.25, depth 40 gives
        // 5.
        float z = depth / (float) PopupMinDepth * PopupMinZOrder;
        t.SetPositionZ(ActiveCamera.transform.position.z - z);

        // If the offset falls outside the camera's clip range, the range is widened to reach z and
        // a high-priority log is written.
        if (z < ActiveCamera.nearClipPlane)
        {
            SingletonComponent<LogManager>.Instance.log(SceneManager.GetActiveScene().name + " UI camera not have enough clipping range. Required " + z, LogPriority.High);
            ActiveCamera.nearClipPlane = z;
        }
        else if (z > ActiveCamera.farClipPlane)
        {
            SingletonComponent<LogManager>.Instance.log(SceneManager.GetActiveScene().name + " UI camera not have enough clipping range. Required " + z, LogPriority.High);
            ActiveCamera.farClipPlane = z;
        }
    }

    /// <summary>
    /// If there is a portrait version of popup then it will use portrait version in portrait mode
    /// </summary>
    private GameObject GetPopUpPrefab(string popUpName)
    {
        GameObject prefab = null;

        // The portrait folder is tried first; if it has no prefab of that name, the common folder
        // is used.
        if (IsPortraitMode)
        {
            prefab = Resources.Load<GameObject>("Prefabs/PopUps/Portrait/" + popUpName);
        }

        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>("Prefabs/PopUps/" + popUpName);
        }

        return prefab;
    }

    private void CreatePopUpAndLaunch(PopUpMeta metaData)
    {
        // The prefab is loaded again by name, so the portrait choice is re-evaluated at launch
        // time.
        var popUp = Instantiate(GetPopUpPrefab(metaData.PopUpName));
        // The prefab may be saved inactive, so the instance is switched on explicitly.
        if (!popUp.activeSelf)
        {
            popUp.SetActive(true);
        }

        // Removes Unity's clone suffix so IsOpen can match by popup name.
        popUp.name = metaData.PopUpName;
        

        // The new depth is the top depth plus 20. With no popups, or a top depth of zero or less,
        // it is 20. Example: top at 40 gives a new popup at 60.
        var currentDepth = activePopUps.Count == 0 ? 0 : activePopUps[activePopUps.Count - 1].GetComponent<UIPanel>().depth;
        popUp.GetComponent<UIPanel>().SetPanelDepth(currentDepth <= 0 ? PopupMinDepth : currentDepth + PopupMinDepth);

        activePopUps.Add(popUp.GetComponent<PopUpBase>());
        activePopUps.Sort((g1, g2) => g1.GetComponent<UIPanel>().depth.CompareTo(g2.GetComponent<UIPanel>().depth));

        // One frame later, NGUI state is switched off for the open popups, with the topmost passed
        // as a separate array.
        this.CallAfterNFrame(1, () =>
        {
            var activePopUp = GetActivePopUp();
            Util.ChangeNguiActiveState(false, activePopUps.Select(p => p.gameObject).ToArray(), activePopUp == null ? null : new[] { activePopUp.gameObject });
        });

        var popUpBase = popUp.GetComponent<PopUpBase>();
        // Assigned right after Instantiate, before the popup's Start runs, so Start can read
        // popUpData.
        popUpBase.popUpData = metaData.Data;

        if (metaData.PreProcess != null)
        {
            // Optional hook that receives the new instance before its Start runs.
            metaData.PreProcess(popUp);
        }

        // Only the first popup in the stack switches the character to UI state and may hide the
        // affected menus.
        if (activePopUps.Count == 1)
        {
            if (CharacterManager.Instance.character != null)
            {
                CharacterManager.Instance.SetUiState(true);
            }

            if (metaData.AutoHideUi)
            {
                UIManager.Instance.ActivateUI(gameObject, null, false, affectedUIList);
            }
        }
    }

    public void ClosePopUp(PopUpBase popUp)
    {
        // Remove returns false for an untracked popup, so only popups this manager launched are
        // destroyed here.
        if (popUp != null && activePopUps.Remove(popUp))
        {
            Destroy(popUp);
        }

        // Runs even when popUp was null or untracked. An empty stack always restores menus,
        // character state and NGUI state.
        if (activePopUps.Count == 0)
        {
            UIManager.Instance.ActivateUI(gameObject, null, true, affectedUIList);
            CharacterManager.Instance.SetUiState(false);
            Util.ChangeNguiActiveState(true);
        }
        else
        {
            this.CallAfterNFrame(1, () =>
            {
                var activePopUp = GetActivePopUp();
                Util.ChangeNguiActiveState(false, activePopUps.Select(p => p.gameObject).ToArray(), activePopUp == null ? null : new[] { activePopUp.gameObject });
            });
        }
    }

    public void CloseAllPopUps()
    {
        // Iterates a snapshot, so the loop is unaffected if closing a popup changes activePopUps.
        foreach (var popUpBase in activePopUps.ToList())
        {
            popUpBase.DestroyPopup();
        }
    }

    public void CloseActivePopUp()
    {
        var popUp = GetActivePopUp();
        if (popUp != null)
        {
            popUp.DestroyPopup();
        }
    }

    public PopUpBase GetActivePopUp()
    {
        PopUpBase activePopUp = null;
        if (activePopUps.Count > 0)
        {
            // The last element is the topmost, because of the depth sort in CreatePopUpAndLaunch.
            activePopUp = activePopUps[activePopUps.Count - 1];
        }

        return activePopUp;
    }

    public void ClearAllPopUps()
    {
        // Re-enables touch input.
        TouchManager.Instance.isActive = true;

        // Starts a drain coroutine if none is running. With the queue cleared below, it ends after
        // its first wait unless new entries arrive in the meantime.
        if (_popUpQueueChecker == null)
        {
            _popUpQueueChecker = StartCoroutine(CheckPopUpQueue());
        }
 
        // Drops references without destroying the popups or restoring menu or character state.
        activePopUps.Clear();
        popUpQueue.Clear();
    }

    private IEnumerator CheckPopUpQueue()
    {
        yield return new WaitForSeconds(0.1f);

        while (popUpQueue.Count > 0)
        {
            // Launches only when no popup is open, so queued popups appear one after another. The
            // check repeats every half second until the queue is empty.
            if (activePopUps.Count == 0 && !ShouldBlock && !BlockPopUpQueues)
            {
                CreatePopUpAndLaunch(popUpQueue.Dequeue());
            }

            yield return new WaitForSeconds(0.5f);
        }

        // Cleared so the next AddToPopUpQueue or ClearAllPopUps starts a fresh coroutine.
        _popUpQueueChecker = null;
    }
}
