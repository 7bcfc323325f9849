using com.calnero.xml;
using UnityEngine;

/// <summary>
/// One prerequisite in a list: its icon, its text (TranslationPrefix + its kind, with its value) and a mark once it
/// is met. When the player's balance changes it checks again and, if it became met or unmet, tells the screen that
/// holds it. RequirementUI and PriceCostUI say what the prerequisite is.
/// </summary>
public abstract class PrerequisiteUI : MonoBehaviour, IInventorySubscriber
{
    public UISprite icon;

    public LocalizedLabelUI label;

    public GameObject metMark;

    private bool? wasMet;

    public string TranslationPrefix { get; set; }

    protected abstract bool HasPrerequisite { get; }

    protected abstract bool IsMet { get; }

    // the kind, after TranslationPrefix in the text's key
    protected abstract string Kind { get; }

    // the name of the value in the text, and the value
    protected abstract string ValueName { get; }

    protected abstract int Value { get; }

    protected abstract SpritePath Thumbnail { get; }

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

    protected void Refresh()
    {
        if (!HasPrerequisite)
        {
            return;
        }
        if (label != null)
        {
            label.SetLocalizationTextKey(TranslationPrefix + Kind.ToLowerInvariant(), ValueName, Value.ToString());
        }
        if (icon != null && ManagerBase<AtlasManager>.IsManagerActiveAndReady())
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(icon, Thumbnail);
        }

        bool met = IsMet;
        if (metMark != null)
        {
            metMark.SetActive(met);
        }
        if (wasMet.HasValue && wasMet.Value != met)
        {
            IHavePrerequisites holder = GetComponentInParent<IHavePrerequisites>();
            if (holder != null)
            {
                holder.PrerequisitesAreUpdated();
            }
        }
        wasMet = met;
    }

    public virtual void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue)
    {
        Refresh();
    }

    public virtual void Subscribe()
    {
        ManagerBase<InventoryManager>.Instance.AddDelegate(this);
    }

    public virtual void CancelSubscription()
    {
        if (ManagerBase<InventoryManager>.IsManagerActive())
        {
            ManagerBase<InventoryManager>.Instance.RemoveDelegate(this);
        }
    }
}
