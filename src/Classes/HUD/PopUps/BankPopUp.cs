using System.Collections.Generic;
using Core.Model;
using FluxCore;
using UnityEngine;

/// <summary>
/// The bank: the store's packages of one currency (coin packs for coins, gem packs for cash), each with its amount and
/// price. Choosing one asks the FluxPaymentManager to buy it; the store's answer shows in the payment popups.
/// </summary>
public class BankPopUp : PopUpBase
{
    public class PopUpData : PopUpDataBase
    {
        public CurrencyTypes cType = CurrencyTypes.Coin;
    }

    [SerializeField]
    private UIButton _closeButton;
    [SerializeField]
    private UIButton _coinTabButton;
    [SerializeField]
    private UIButton _gemTabButton;
    [SerializeField]
    private UIGrid _packageGrid;

    private readonly List<GameObject> _packageObjects = new List<GameObject>();

    protected override void Init()
    {
        base.Init();

        EventDelegate.Add(_closeButton.onClick, ClosePopUpAnimation);
        EventDelegate.Add(_coinTabButton.onClick, () => ShowPackages(CurrencyTypes.Coin));
        EventDelegate.Add(_gemTabButton.onClick, () => ShowPackages(CurrencyTypes.Cash));

        // Without PopUpData of this type, the coin tab opens.
        var data = popUpData as PopUpData;
        ShowPackages(data != null ? data.cType : CurrencyTypes.Coin);
    }

    private void ShowPackages(CurrencyTypes currencyType)
    {
        // The rows of the previous tab are destroyed first, so switching tabs never stacks
        // packages.
        foreach (var packageObject in _packageObjects)
        {
            NGUITools.Destroy(packageObject);
        }
        _packageObjects.Clear();

        // Only Cash maps to gem packs; every other currency shows coin packs.
        var packageType = currencyType == CurrencyTypes.Cash ? PaymentPackageType.GemPack : PaymentPackageType.CoinPack;
        var prefabPath = packageType == PaymentPackageType.GemPack
            ? PrefabConstants.PART_POPUP_BANK_GEMPACKAGE
            : PrefabConstants.PART_POPUP_BANK_COINPACKAGE;

        foreach (Package package in SingletonComponent<FluxPaymentManager>.Instance.GetPackages(packageType))
        {
            var packageObject = Extensions.AddChild(_packageGrid.gameObject, prefabPath);
            // a row whose prefab is not shipped is a blank object: only its labels are skipped, the pack can still be chosen
            if (packageObject.transform.Find("Amount") != null)
            {
                // Shows only the first item's amount, so each package needs at least one item.
                packageObject.transform.Find("Amount").GetComponent<UILabel>().text = package.items[0].amount.ToString();
                packageObject.transform.Find("Price").GetComponent<UILabel>().text = package.Price;
            }

            // A local per row, so each button's lambda keeps its own package.
            Package chosen = package;
            EventDelegate.Add(packageObject.AddMissingComponent<UIButton>().onClick, () => OnPackageClick(chosen));
            _packageObjects.Add(packageObject);
        }

        // Repositioned once, after every row has been added.
        _packageGrid.Reposition();
    }

    /// <summary>
    /// The pop-up closes only when Purchase returns true; otherwise it stays open for another
    /// choice.
    /// </summary>
    private void OnPackageClick(Package package)
    {
        if (SingletonComponent<FluxPaymentManager>.Instance.Purchase(package.Id))
        {
            ClosePopUpAnimation();
        }
    }
}
