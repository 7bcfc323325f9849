using com.calnero.requirements;
using UnityEngine;

/// <summary>
/// One requirement in a list of prerequisites: its icon, its text (TranslationPrefix + its type, with
/// [[RequirementValue]]) and a mark once it is met. When the player's scores or balance change it checks again and,
/// if it became met or unmet, tells the screen that holds it.
/// </summary>
public class RequirementUI : MonoBehaviour, IScoreSubscriber, IInventorySubscriber
{
    public Requirement requirement;

    public UISprite icon;

    public LocalizedLabelUI label;

    public GameObject metMark;

    private bool? wasMet;

    public string TranslationPrefix { get; set; }

    public bool IsMet
    {
        get { return requirement != null && requirement.CheckRequirement(); }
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
        if (requirement == null)
        {
            return;
        }
        if (label != null)
        {
            label.SetLocalizationTextKey(TranslationPrefix + requirement.Type.ToString().ToLowerInvariant(),
                "RequirementValue", requirement.Value.ToString());
        }
        if (icon != null && ManagerBase<AtlasManager>.IsManagerActiveAndReady())
        {
            ManagerBase<AtlasManager>.Instance.SetSprite(icon, requirement.GetThumbnail());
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

    public void ScoreRefreshed(ScoreBase score)
    {
        Refresh();
    }

    public void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue)
    {
        Refresh();
    }

    public void Subscribe()
    {
        ManagerBase<ScoreManager>.Instance.AddDelegate(this);
        ManagerBase<InventoryManager>.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        if (ManagerBase<ScoreManager>.IsManagerActive())
        {
            ManagerBase<ScoreManager>.Instance.RemoveDelegate(this);
        }
        if (ManagerBase<InventoryManager>.IsManagerActive())
        {
            ManagerBase<InventoryManager>.Instance.RemoveDelegate(this);
        }
    }
}
