using UnityEngine;

/// <summary>
/// Shows a coin sprite over a decoration while its active skill item is usable and hides it
/// otherwise. It listens to SkillManager usability changes and to the skill interaction panel.
/// While that panel is open for this item, updates are held back, and closing the panel triggers a
/// Refresh. Subscribe and CancelSubscription add and remove both listeners.
/// </summary>
public sealed class SkillItemIndicatorUI : DecorationItemIndicatorUI, ISkillItemSubscriber
{
    private int cachedGeneratedId;
    private bool deferRefresh;

    protected override string PrefabPath
    {
        get { return "Prefabs/Menu/Decoration/SkillItemIndicator"; }
    }

    private int CachedGeneratedId
    {
        get
        {
            // 0 means not yet read, so the value is parsed from the controller's string id on
            // first use, and int.Parse throws if that string is not numeric.
            if (cachedGeneratedId == 0)
            {
                cachedGeneratedId = int.Parse(DecorationController.generatedId);
            }

            return cachedGeneratedId;
        }
    }

    /// <summary>
    /// Built once for every indicator from a coin reward.
    /// </summary>
    private static com.calnero.xml.SpritePath IndicatorSprite = RewardDataExtensions.GetSpritePath(new com.calnero.managers.rewardManager.RewardData((int)RewardType.Coin, 0, 1));

    [ContextMenu("Refresh")]
    public override void Refresh()
    {
        ActiveSkillItem activeSkillItem = SkillManager.Instance.GetActiveSkillItemsByGeneratedId(CachedGeneratedId);
        if (activeSkillItem != null)
        {
            // Passes through the same checks as external notifications, so a deferred state also
            // blocks a manual refresh.
            OnSkillItemUsableChange(activeSkillItem);
        }
    }

    public void CancelSubscription()
    {
        // SkillManager is touched only while it is active, but the panel callback is removed in
        // every case.
        if (SkillManager.IsManagerActive())
        {
            SkillManager.Instance.RemoveDelegate(this);
        }

        InteractionPanelUI<SkillInteractionPanelUI>.PanelShowHideCallback -= SkillPanelStateChangeHandler;
    }

    public void OnSkillItemUsableChange(ActiveSkillItem activeSkillItem)
    {
        // This compares against the field itself, so a match is possible only after
        // CachedGeneratedId has been read once, for example by Refresh.
        if (activeSkillItem == null || this.cachedGeneratedId != activeSkillItem.GeneratedId)
        {
            return;
        }

        // Held back while the interaction panel shows this item.
        if (deferRefresh)
        {
            return;
        }
        
        if (activeSkillItem.IsUsable)
        {
            Show(SkillItemIndicatorUI.IndicatorSprite);
        }
        else
        {
            Hide();
        }
    }

    public void Subscribe()
    {
        SkillManager.Instance.AddDelegate(this);
        InteractionPanelUI<SkillInteractionPanelUI>.PanelShowHideCallback += SkillPanelStateChangeHandler;
    }

    private void SkillPanelStateChangeHandler(bool isShown)
    {
        // Reacts only when the panel is about this indicator's item.
        if (InteractionPanelUI<SkillInteractionPanelUI>.Instance.activeSkillItem.GeneratedId == this.CachedGeneratedId)
        {
            deferRefresh = isShown;
            if (!isShown)
            {
                // deferRefresh is already false here, so this refresh is not blocked.
                Refresh();
            }
        }
    }
}
