/*
 * Runs the ribbon shown while in decoration mode. It slides in and out with its TweenPosition and
 * passes the affected UIs to UIManager. Cancel exits and reverts the room. Save exits only when
 * the summed price of unbought decorations is affordable in both coins and stars. The OK button is
 * enabled only while HouseManager's invalid decoration list is empty. As a storage subscriber, the
 * ribbon adds each new decoration storage element to HouseManager's unsaved list.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using com.calnero.xml;

public class DecorationModeRibbonUI : BaseUI, IStorageSubscriber
{
    /// <summary>
    /// Set in Awake and cleared on destroy only if it still points here, so destroying an older
    /// ribbon doesn't wipe a newer one.
    /// </summary>
    public static DecorationModeRibbonUI Instance;
    /// <summary>
    /// A one-shot flag. When set at exit, the decoration panel reopens and the flag is cleared.
    /// </summary>
    public bool openPanelOnExit;

    public UIButton okButton;

    TweenPosition selfTweenPosition;

    readonly List<UITypes> affectedUIList = new List<UITypes> { UITypes.Inventory, UITypes.ExperinceMenu };

    #region Monobehaviour methods

    protected override void OnDestroy()
    {
        if (DecorationModeRibbonUI.Instance == this)
        {
            DecorationModeRibbonUI.Instance = null;
        }
    }

    void Awake()
    {
        if (DecorationModeRibbonUI.Instance != null)
        {
            // A second ribbon is only logged; it still takes over Instance.
            SingletonComponent<LogManager>.Instance.logError("Multiple DecorationModeRibbon instances", LogPriority.Medium, "DecorationModeRibbonUI", "Awake");
        }
        DecorationModeRibbonUI.Instance = this;
    }

    void Start()
    {
        this.Init();
        // The tween is fetched here, so EnteredDecorationMode and ExitedDecorationMode must not
        // run before Start.
        this.selfTweenPosition = this.GetComponent<TweenPosition>();
    }

    #endregion

    #region Decor mode management methods

    public void EnteredDecorationMode()
    {
        this.selfTweenPosition.PlayForward();
        ManagerBase<UIManager>.Instance.ActivateUI(this.gameObject, null, false, this.affectedUIList);
    }

    public void ExitedDecorationMode()
    {
        this.selfTweenPosition.PlayReverse();
        ManagerBase<UIManager>.Instance.ActivateUI(this.gameObject, null, true, this.affectedUIList);
    }

    void ExitDecorationMode()
    {
        // Closes the active decoration and store UIs before the game state returns to Action.
        Util.SafetyDestroy(DecorationUI.activeDecorationUI);
        Util.SafetyDestroy(DecorationUI.activeStoreUI);
        ManagerBase<GameManager>.Instance.ChangeGameState(GameStateKeys.Action);
        if (this.openPanelOnExit)
        {
            // OpenPanel(true) also switches the game state to Decoration, overriding the Action
            // state set just above.
            ManagerBase<UIManager>.Instance.GetPanelByTag("DecorationPanel").GetComponent<DecorationPanelController>().OpenPanel(true);
            this.openPanelOnExit = false;
        }
        this.ExitedDecorationMode();
    }

    #endregion

    #region Other methods

    public void CancelDecorationModeButtonClicked()
    {
        SingletonComponent<LogManager>.Instance.logAction(2106000, 0, null, null, 0, string.Empty, LogPriority.Low);
        this.ExitDecorationMode();
        // The room is reverted after leaving the mode, so unsaved placements are dropped.
        ManagerBase<HouseManager>.Instance.RevertRoomToLastSavedState();
    }

    public void SaveDecorationModeButtonClicked()
    {
        Currency requiredCoins = new Currency(CurrencyTypes.coin, 0);
        Currency requiredStars = new Currency(CurrencyTypes.star, 0);
        // Sums prices per currency. Any price not in stars counts as coins. Items at 100 coins, 5
        // stars and 50 coins need 150 coins and 5 stars.
        foreach (DecorationItemController toBuyOne in ManagerBase<HouseManager>.Instance.unboughtDecorationItems)
        {
            if (toBuyOne.decorationDetails.ItemInfo.Price.CurrencyType == CurrencyTypes.star)
            {
                requiredStars.Amount += toBuyOne.decorationDetails.ItemInfo.Price.Amount;
            }
            else
            {
                requiredCoins.Amount += toBuyOne.decorationDetails.ItemInfo.Price.Amount;
            }
        }
        // Both totals must be affordable. Otherwise nothing is saved, the player stays in
        // decoration mode, and the attempt is only logged.
        if (ManagerBase<InventoryManager>.Instance.CheckCurrency(requiredCoins) && ManagerBase<InventoryManager>.Instance.CheckCurrency(requiredStars))
        {
            ManagerBase<HouseManager>.Instance.SaveRoom();
            this.ExitDecorationMode();
        }
        else
        {
            SingletonComponent<LogManager>.Instance.logAction(2110000, 0, null, null, 0, string.Empty, LogPriority.Low);
        }
    }

    public void EnableOkButton(DecorationItemController decorUI, bool isValid)
    {
        if (decorUI != null)
        {
            // The list changes only on a real state change, which keeps it free of duplicates. A
            // null controller is ignored.
            if (isValid && ManagerBase<HouseManager>.Instance.invalidDecorList.Contains(decorUI))
            {
                ManagerBase<HouseManager>.Instance.invalidDecorList.Remove(decorUI);
                SetOkButtonState();
            }
            else if (!isValid && !ManagerBase<HouseManager>.Instance.invalidDecorList.Contains(decorUI))
            {
                ManagerBase<HouseManager>.Instance.invalidDecorList.Add(decorUI);
                SetOkButtonState();
            }
        }
    }

    void SetOkButtonState()
    {
        // OK stays disabled while any placed decoration is marked invalid.
        this.okButton.isEnabled = ManagerBase<HouseManager>.Instance.invalidDecorList.Count == 0;
    }

    #endregion

    #region IStorageSubscriber methods

    public void CancelSubscription()
    {
        // Removal is skipped when the storage manager is no longer active.
        if (ManagerBase<StorageManager>.IsManagerActive())
        {
            ManagerBase<StorageManager>.Instance.RemoveDelegate(this);
        }
    }

    public void StorageElementAdded(StorageElement sElement)
    {
        // Only decoration items are recorded, and an element already in the unsaved list is not
        // added twice.
        if (sElement != null && sElement.ItemType == GeneralItemType.DecorationItem)
        {
            // do not added sav be swapped decorations to added olditems
            if (!ManagerBase<HouseManager>.Instance.unsavedStorageElements.Contains(sElement))
            {
                ManagerBase<HouseManager>.Instance.unsavedStorageElements.Add(sElement);
            }
        }
    }

    public void StorageElementRemoved(StorageElement sElement)
    {
    }

    public void StorageElementRepaired(StorageElement sElement)
    {
    }

    public void Subscribe()
    {
        ManagerBase<StorageManager>.Instance.AddDelegate(this);
    }

    #endregion
}
