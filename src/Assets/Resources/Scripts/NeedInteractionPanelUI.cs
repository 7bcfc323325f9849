/*
 * Drives the interaction panel for a decoration that serves a need. SetNeedItem binds the panel to
 * the decoration's first related need, sets its icon, energy cost and animations, then forces a
 * full refresh. As a need subscriber, the panel redraws its progress whenever NeedManager reports
 * a change to that same need. It swaps progress-bar sprites only when the need's state number
 * changes. Opening the panel also opens the needs menu.
 */
using System.Linq;

using com.calnero.xml;

using FluxCore;

using UnityEngine;

public class NeedInteractionPanelUI : InteractionPanelUI<NeedInteractionPanelUI>, INeedSubscriber
{
    /// <summary>
    /// These prefixes are completed with the need state number, so state 2 gives
    /// Needs/NeedProgressUseMiddle_2.
    /// </summary>
    private const string ProgressTargetSpritePath = "Needs/NeedProgressUseMiddle_";
    private const string ProgressForegroundSpritePath = "Needs/NeedProgressUseForeground_";

    public Decoration activeDecorInfo;

    public UISprite iconSprite;
    private ActiveNeed _relatedNeed;

    private UISprite _progressForeground;
    private UISprite _progressTarget;

    /// <summary>
    /// Instantiates the prefab and parents it to the UI only when no Instance exists yet, so
    /// repeated calls leave a single panel.
    /// </summary>
    public static void CheckInstance()
    {
        if (NeedInteractionPanelUI.Instance == null)
        {
            GameObject needItemInteractionPanel = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Panels/NeedItemInteractionUI"));
            Util.SetUiParent(needItemInteractionPanel);
        }
    }

    public override void CloseButtonClicked()
    {
        base.CloseButtonClicked();

        LogManager.Instance.logAction(2104220, itemController.decorationId);
    }

    [ContextMenu("Refresh")]
    private void Refresh()
    {
        // As we just opened the view, no matter what, we need to refresh all panel layouts.
        _relatedNeed.PreviousNeedState = -1;
        // NeedRefreshed only checks the Id, which matches here, and refreshes progress with zero
        // ease duration.
        NeedRefreshed(_relatedNeed, 0, true);
    }

    public void SetNeedItem(ItemController itemController, Decoration decoration)
    {
        this.itemController = itemController;
        activeDecorInfo = decoration;

        // Only the first related need drives the panel, so the list needs at least one entry.
        _relatedNeed = activeDecorInfo.GetRelatedNeeds()[0].ActiveNeed;

        // NeedMenu is added only once, so reopening the panel does not duplicate it in the list.
        if (!exceptionalUIList.Contains(UITypes.NeedMenu))
        {
            exceptionalUIList.Add(UITypes.NeedMenu);
        }

        if (activeDecorInfo == null)
        {
            LogManager.Instance.logError("activeDecorInfo is null", LogPriority.Critical, "NeedInteractionPanelUI", "Start");
        }

        if (iconSprite == null)
        {
            LogManager.Instance.logError("IconSprite is null", LogPriority.Critical, "NeedInteractionPanelUI", "Start");
        }

        AtlasManager.Instance.SetSprite(iconSprite, Util.GetNeedSprite(_relatedNeed.Need.Name), () => { });

        energyRequirement = activeDecorInfo.GetActionParameter().EnergyCost;

        if (interactionController != null)
        {
            interactionController.RefreshAnimations(activeDecorInfo.GetActionParameter().SegmentedAction);
        }

        // Refresh dereferences _relatedNeed, so it has to come after the need is assigned above.
        Refresh();
    }


    public override void OpenPanel()
    {
        base.OpenPanel();
        NeedsMenuUIController.Instance.Open();
    }

    public void NeedRefreshed(ActiveNeed aNeed, float delta, bool isTick)
    {
        if (aNeed == null)
        {
            LogManager.Instance.logError("aNeed cannot be null");
            return;
        }

        // delta and isTick are ignored: any change to the bound need redraws progress without
        // easing, and changes to other needs are dropped.
        if (_relatedNeed.Id == aNeed.Id)
        {
            RefreshProgress(0);
        }
    }

    public void Subscribe()
    {
        NeedManager.Instance.AddDelegate(this);
    }

    public void CancelSubscription()
    {
        // Removal is skipped when NeedManager.IsManagerActive returns false.
        if (NeedManager.IsManagerActive())
        {
            NeedManager.Instance.RemoveDelegate(this);
        }
    }

    public override void BeforeClose() { }

    #region Visual Methods

    protected override float GetProgressValue()
    {
        // Returns CurrentValue over Capacity, so 30 of 120 gives 0.25. Before a need is bound it
        // returns 0.
        return _relatedNeed == null ? 0 : _relatedNeed.GetPercentage();
    }

    protected override void RefreshDescription()
    {
        // The NeedName parameter carries the need's translation key, for example need.hunger.
        progressLabel.SetLocalizationTextKey("ui.menu.needinteraction.progress.label"
                                           , "NeedName", "need." + _relatedNeed.Need.Name.ToLowerInvariant());
    }

    protected override void RefreshProgress(float easeDuration)
    {
          base.RefreshProgress(easeDuration);

          // The bar sprites are found once and cached. The first UIProgressBar in the children
          // supplies the foreground sprite, and any other bar supplies the target sprite, which
          // may be absent.
          if (_progressForeground == null || _progressTarget == null)
          {
              UIProgressBar progresBar = gameObject.GetComponentInChildren<UIProgressBar>();
              _progressForeground = progresBar.foregroundWidget.GetComponent<UISprite>();
              var targetProgressBar = GetComponentsInChildren<UIProgressBar>().FirstOrDefault(p => p != progresBar);

              if (targetProgressBar != null)
              {
                  _progressTarget = targetProgressBar.foregroundWidget.GetComponent<UISprite>();
              }
          }

          // Sprites change only on a state transition; Refresh sets PreviousNeedState to -1 so
          // this block runs when the panel opens.
          if (_relatedNeed.PreviousNeedState != _relatedNeed.NeedState)
          {
              _progressForeground.spriteName = ProgressForegroundSpritePath + _relatedNeed.NeedState;

              if (_progressTarget != null)
              {
                  _progressTarget.spriteName = ProgressTargetSpritePath + _relatedNeed.NeedState;
              }

            AtlasManager.Instance.SetSprite(this.iconSprite, Util.GetNeedSprite(_relatedNeed.Need.Name));
          }
    }

    #endregion
}
