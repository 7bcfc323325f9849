/*
 * Popup listing style-shop items that were tried on but not bought. Start reads PopUpData, fills
 * the grid with one row per item that has ShowInMenu set, and lays out the coin and cash totals.
 * BuyAllButtonClicked checks both totals, then adds each item to the wardrobe, deducts its price
 * and logs it. It grants the summed experience on a delay through an object that outlives scene
 * loads, then changes room. ExitButtonClicked restores the earlier character config before
 * leaving, and RemoveCandidateUnboughtItem shrinks the list, playing a reverse scale tween that
 * closes the popup once the list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.tracer;
using com.calnero.xml;
using FluxCore;
using UnityEngine;

/// <summary>
///   In StyleShop customization for unbought items when leaving the Room a PopUp called UnboughtItemsPopUp appears.
///   That PopUp is contained by this file.
/// </summary>
public class UnboughtItemsPopUp : PopUpBase
{
    [SerializeField]
    public UIGrid unboughtItemsGrid;

    [SerializeField]
    private GameObject cashGameObject;

    [SerializeField]
    private GameObject coinGameObject;

    [SerializeField]
    private Transform pricePositionTransformFirst;

    [SerializeField]
    private Transform pricePositionTransformSecond;

    [SerializeField]
    private GameObject unboughtItemUITemplate;

    /// <summary>
    /// Holds only the items that passed the ShowInMenu filter; price totals and purchases run over
    /// this list, not over the list passed in.
    /// </summary>
    private readonly List<CustomizableItem> unboughtItems = new List<CustomizableItem>();

    public StyleShopMainUI styleShopMainUI { get; private set; }

    /// <summary>
    ///   When user press buying button
    /// </summary>
    public void BuyAllButtonClicked()
    {
        int totalCoinPrice = GetTotalCoinPrice();
        int totalCashPrice = GetTotalCashPrice();
        // Both currency checks must pass; if either fails, nothing is bought and the popup stays
        // open.
        if (!ManagerBase<InventoryManager>.Instance.CheckCurrency(new Currency(CurrencyTypes.Coin, totalCoinPrice),
            true) ||
            !ManagerBase<InventoryManager>.Instance.CheckCurrency(new Currency(CurrencyTypes.Cash, totalCashPrice),
                true))
        {
            return;
        }

        int totalExperienceToGive = 0;
        // Each item gets its wardrobe entry, price deduction, action log and quest inputs before
        // the experience total moves on.
        foreach (CustomizableItem item in unboughtItems)
        {
            ManagerBase<WardrobeManager>.Instance.AddWardrobeElement(item, 2204010,
                item.ItemInfo.Id, true, false);
            ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(item.ItemInfo.Price,
                2204010, item.ItemInfo.Id);
            SingletonComponent<LogManager>.Instance.logAction(2204010, item.ItemInfo.Id);
            totalExperienceToGive += Util.ConvertToExperience(item);
            ManagerBase<WardrobeManager>.Instance.WearQuestInputs(item);
            ManagerBase<WardrobeManager>.Instance.BuyCustomizableItemQuestInputs(item);
        }

        // Only coin spending is reported as task input here, and only when the coin total is
        // positive.
        if (totalCoinPrice > 0)
        {
            SingletonComponent<TaskTraceService>.Instance.DataInputForActiveTask(TaskTypes.TaskC_SpendCoin, new[]
            {
                "StoreName", "store.dressup", "Amount", totalCoinPrice.ToString()
            });
        }

        // The experience grant lives on a new GameObject kept across scene loads, so the room
        // change below cannot drop it. It runs AddExperience with the summed total after
        // SetDelay(1).
        DontDestroyOnLoad(new GameObject("ToAddExperience").AddComponent<DoActionAndDeleteSelf>()
            .SetToDoAction(
                () =>
                    ManagerBase<LevelManager>.Instance.AddExperience(totalExperienceToGive,
                        2205010, 0))
            .SetDelay(1).gameObject);

        // The character is synced with the wardrobe, which now contains the bought items, before
        // the room is changed.
        styleShopMainUI.charConfigController.SyncCharacterWithWardrobe();
        ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, true, true);
        SingletonComponent<LogManager>.Instance.logAction(2205010, 0);
    }

    /// <summary>
    ///   To decide which currency is used for buying, with the help of this method.
    /// </summary>
    public void CalculatePriceState()
    {
        int totalCoinPrice = GetTotalCoinPrice();
        int totalCashPrice = GetTotalCashPrice();
        // Both price objects are hidden first so a previous layout does not linger; when both
        // totals are zero, neither is shown.
        coinGameObject.SetActive(false);
        cashGameObject.SetActive(false);
        if (totalCoinPrice == 0 && totalCashPrice == 0)
        {
            return;
        }

        // For example, 150 coin and 20 cash shows both, coin at the first anchor and cash at the
        // second; 150 coin alone shows only coin, at the midpoint of the two anchors.
        if (totalCoinPrice > 0 && totalCashPrice > 0)
        {
            coinGameObject.SetActive(true);
            cashGameObject.SetActive(true);

            coinGameObject.transform.position = pricePositionTransformFirst.transform.position;
            cashGameObject.transform.position = pricePositionTransformSecond.transform.position;
        }
        else
        {
            GameObject currency = totalCoinPrice > 0 ? coinGameObject : cashGameObject;
            Vector3 position = (pricePositionTransformFirst.transform.position +
                                pricePositionTransformSecond.transform.position) / 2f;

            currency.SetActive(true);
            currency.transform.position = position;
        }

        // Both labels are written even when hidden, and the true argument lets
        // GetComponentInChildren find inactive labels.
        coinGameObject.GetComponentInChildren<UILabel>(true).text = totalCoinPrice.ToString();
        cashGameObject.GetComponentInChildren<UILabel>(true).text = totalCashPrice.ToString();
    }

    public void CloseSequenceCompleted()
    {
        DestroyPopup();
    }

    /// <summary>
    ///   Triggered when user leaves the UnboughtItemsUI
    /// </summary>
    public void ExitButtonClicked()
    {
        // Touch is disabled on both TouchManager and NGUI while ReturnToLastConfig runs; only its
        // callback re-enables it, then destroys the popup and changes room.
        ManagerBase<TouchManager>.Instance.EnableTouch(false);
        Util.NguiEnableTouch(false);
        StartCoroutine(styleShopMainUI.charConfigController.ReturnToLastConfig(() =>
        {
            ManagerBase<TouchManager>.Instance.EnableTouch(true);
            Util.NguiEnableTouch(true);
            DestroyPopup();
            ManagerBase<HouseManager>.Instance.ChangeRoom(string.Empty, RoomType.Room, true, true);
        }));
    }

    /// <summary>
    ///   After buying an item we need to remove it from current items.
    /// </summary>
    public void RemoveCandidateUnboughtItem(CustomizableItem toRemoveItem)
    {
        // Matching is by ItemInfo.Id, so every entry sharing the removed item's Id goes.
        unboughtItems.RemoveAll(anItem => anItem.ItemInfo.Id == toRemoveItem.ItemInfo.Id);

        if (unboughtItems.Count > 0)
        {
            CalculatePriceState();
        }
        else
        {
            // With no items left, the popup needs a TweenScale on this object; playing it
            // backwards ends in CloseSequenceCompleted, which destroys the popup.
            TweenScale obj = GetComponent<TweenScale>();
            obj.AddOnFinished(() =>
            {
                CloseSequenceCompleted();
            });
            obj.PlayReverse();
        }
    }

    public UnboughtItemsPopUp SetStyleShopMainUI(StyleShopMainUI styleShopMainUI)
    {
        this.styleShopMainUI = styleShopMainUI;
        return this;
    }

    public UnboughtItemsPopUp SetUnboughtItems(List<CustomizableItem> itemList)
    {
        // Replaces rather than appends: the list and grid are cleared, and items with ShowInMenu
        // false are neither listed nor priced. Returns this for chaining.
        unboughtItems.Clear();
        ClearUnboughtItemsGrid();
        foreach (CustomizableItem item in itemList)
        {
            if (!item.ItemInfo.ShowInMenu)
            {
                continue;
            }

            unboughtItems.Add(item);
            NGUITools.AddChild(unboughtItemsGrid.gameObject, unboughtItemUITemplate)
                .GetComponent<UnboughtItemUIControl>()
                .Initialize(item)
                .gameObject.SetActive(true);
        }

        CalculatePriceState();
        unboughtItemsGrid.Reposition();

        return this;
    }

    private void ClearUnboughtItemsGrid()
    {
        // Children are gathered first and destroyed afterwards instead of being destroyed while
        // the transform is enumerated.
        var toRemoveItemList = new List<GameObject>();
        foreach (Transform child in unboughtItemsGrid.transform)
        {
            toRemoveItemList.Add(child.gameObject);
        }

        toRemoveItemList.ForEach(child =>
        {
            Destroy(child);
        });
    }

    private int GetTotalCashPrice()
    {
        // Adds Amount only for Cash-priced items and carries the sum unchanged for others: items
        // at 100 Coin, 5 Cash and 50 Coin give 5 here and 150 from GetTotalCoinPrice.
        return unboughtItems.Aggregate(0,
            (acc, next) => next.ItemInfo.Price.CurrencyType == CurrencyTypes.Cash
                ? acc + next.ItemInfo.Price.Amount
                : acc);
    }

    private int GetTotalCoinPrice()
    {
        return unboughtItems.Aggregate(0,
            (acc, next) => next.ItemInfo.Price.CurrencyType == CurrencyTypes.Coin
                ? acc + next.ItemInfo.Price.Amount
                : acc);
    }

    private void Start()
    {
        Init();

        // Without PopUpData the error is logged and setup stops, leaving an empty grid.
        var data = popUpData as PopUpData;
        if (data == null)
        {
            SingletonComponent<LogManager>.Instance.logError("[UnboughtItemsPopUp] PopUpData must be set");
            return;
        }

        SetStyleShopMainUI(data.StyleShopUi);
        SetUnboughtItems(data.UnboughtItems);

        // If the data carried no StyleShopMainUI, it is looked up in the scene; the open action is
        // logged only when one is found.
        if (styleShopMainUI == null)
        {
            if ((styleShopMainUI = FindObjectOfType<StyleShopMainUI>()) == null)
            {
                SingletonComponent<LogManager>.Instance.logError("StyleShopMainUI couldn't be found");
                return;
            }
        }
        
        SingletonComponent<LogManager>.Instance.logAction(2205000, 0);
    }


    protected override void OnDestroy()
    {
        // Logs the close action before the base cleanup.
        SingletonComponent<LogManager>.Instance.logAction(2205030, 0);
        base.OnDestroy();
    }

    /// <summary>
    /// Passed through PopUpMeta.Data; Start reads both fields.
    /// </summary>
    public class PopUpData : PopUpDataBase
    {
        public StyleShopMainUI StyleShopUi;
        public List<CustomizableItem> UnboughtItems;
    }
}
