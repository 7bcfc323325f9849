using com.calnero.xml;
using UnityEngine;

/// <summary>
/// A price in a list of prerequisites: its currency's icon, its text (TranslationPrefix + the currency, with
/// [[Amount]]) and a mark once the player can pay it. When the balance changes it checks again and, if it became
/// affordable or not, tells the screen that holds it.
/// </summary>
public class PriceCostUI : MonoBehaviour, IInventorySubscriber
{
    public Currency currencyCost;

    public UISprite icon;

    public LocalizedLabelUI label;

    public GameObject metMark;

    private bool? wasAffordable;

    public string TranslationPrefix { get; set; }

    public bool IsAffordable
    {
        get { return currencyCost != null && ManagerBase<InventoryManager>.Instance.CheckCurrency(currencyCost); }
    }

    private void Start()
    {
        if (label == null)
        {
            label = GetComponentInChildren<LocalizedLabelUI>(true);
        }
        Refresh();
        Subscribe();
    }

    private void OnDestroy()
    {
        CancelSubscription();
    }

    private void Refresh()
    {
        if (currencyCost == null)
        {
            return;
        }
        if (label != null)
        {
            label.SetLocalizationTextKey(TranslationPrefix + currencyCost.CurrencyType.ToString().ToLowerInvariant(),
                "Amount", currencyCost.Amount.ToString());
        }
        if (icon != null && ManagerBase<AtlasManager>.IsManagerActiveAndReady())
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(icon, currencyCost.CurrencyType.GetSprite());
        }

        bool affordable = IsAffordable;
        if (metMark != null)
        {
            metMark.SetActive(affordable);
        }
        if (wasAffordable.HasValue && wasAffordable.Value != affordable)
        {
            IHavePrerequisites holder = GetComponentInParent<IHavePrerequisites>();
            if (holder != null)
            {
                holder.PrerequisitesAreUpdated();
            }
        }
        wasAffordable = affordable;
    }

    public void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue)
    {
        if (currencyCost != null && currencyType == currencyCost.CurrencyType)
        {
            Refresh();
        }
    }

    public void Subscribe()
    {
        ManagerBase<InventoryManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        if (ManagerBase<InventoryManager>.IsManagerActive())
        {
            ManagerBase<InventoryManager>.Instance.RemoveDelegate(this);
        }
    }
}
