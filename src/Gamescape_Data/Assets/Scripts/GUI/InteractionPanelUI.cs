/*
 * Base panel for an item interaction; subclasses supply the progress value, the description and
 * the close step. OpenPanel tweens the panel in, raises the static show/hide event and initializes
 * the progress slider. ReadyToInteraction turns off touch and pop-ups, and StartInteraction adds a
 * large collider and starts the player's interaction. Each UseButtonClicked applies one
 * interaction result, advances the slider and finishes the interaction once IsProgressCompleted is
 * set. ClosePanel reverses all of this, shows any pending energy or bank pop-up and resets the
 * per-session flags.
 */
using System;
using System.Collections.Generic;
using com.calnero.managers;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;

public abstract class InteractionPanelUI<T> : BaseUI where T : BaseUI
{
    /// <summary>
    /// Static members of a generic class exist once per T, so each panel subclass has its own
    /// Instance and its own event; Awake sets Instance, which is null if the object is not a T.
    /// </summary>
    public static T Instance;
    /// <summary>
    /// ClosePanel sets this to null after raising it, which drops every subscriber, so listeners
    /// must subscribe again for each opening.
    /// </summary>
    public static event Action<bool> PanelShowHideCallback;

    public bool IsOpen;
    public UIButton closeButton;
    public PlayerInteractionController interactionController;
    public SliderEase interactionProgress;
    public bool IsProgressCompleted;
    public ItemController itemController;
    public LocalizedLabelUI progressLabel;
    public TweenPosition tweenPos;
    public UIButton useButton;
    public TweenScale useButtonTween;
    protected UITable _alignTable;
    private BoxCollider _collider;
    protected int energyRequirement;
    protected bool showBankPopUp;
    protected bool showEnergyOffer;
    /// <summary>
    /// Passed to both ActivateUI calls, on open and on close.
    /// </summary>
    protected List<UITypes> exceptionalUIList = new List<UITypes>()
    {
        UITypes.Inventory,
        UITypes.ExperinceMenu
    };

    public abstract void BeforeClose();

    /// <summary>
    /// The interaction is finished immediately first. The panel then closes now if the controller
    /// is interruptible; otherwise ClosePanel is handed over as the callback for a condition that
    /// holds once the controller is interruptible or gone.
    /// </summary>
    public virtual void CloseButtonClicked()
    {
        FinishInteraction(true);
        if (interactionController.IsInterruptible)
        {
            ClosePanel();    
        }
        else
        {
            this.
                WaitUntilWithCallback(()=> interactionController==null || interactionController.IsInterruptible, ClosePanel);    
        }  
    }

    public virtual void OpenPanel()
    {
        tweenPos.PlayForward();
        IsOpen = true;
        if (PanelShowHideCallback != null)
            PanelShowHideCallback(true);
        ManagerBase<UIManager>.Instance.ActivateUI(gameObject, null, false, exceptionalUIList);
        interactionProgress.Init(GetProgressValue());
        RefreshProgress(0.0f);
        RefreshDescription();
        useButtonTween.enabled = true;
        closeButton.EnableButton(true);
    }

    public virtual void ClosePanel()
    {
        tweenPos.PlayReverse();
        IsOpen = false;
        // BeforeClose runs only after a completed interaction, and before IsProgressCompleted is
        // reset below.
        if (IsProgressCompleted)
            BeforeClose();
        if (PanelShowHideCallback != null)
            PanelShowHideCallback(false);
        ManagerBase<UIManager>.Instance.ActivateUI(gameObject, null, true, exceptionalUIList);
        ActivateAllUI(true);
        // The energy offer takes precedence; the bank pop-up shows only when no energy offer was
        // requested.
        if (showEnergyOffer)
            BoosterOfferPopUp.CreateEnergyOffer();
        else if (showBankPopUp)
            ManagerBase<PopUpManager>.Instance.CreatePopUp("BankPopUp", new PopUpMeta()
            {
                Data = new BankPopUp.PopUpData()
                {
                    cType = CurrencyTypes.Coin
                }
            }, null, null);
        PanelShowHideCallback = null;
        showEnergyOffer = false;
        showBankPopUp = false;
        IsProgressCompleted = false;
        closeButton.EnableButton(false);
        useButton.EnableButton(false);
        // The collider from StartInteraction, or one found in Awake, is disabled and destroyed, so
        // the next StartInteraction adds a fresh one.
        if (!(_collider != null))
            return;
        _collider.enabled = false;
        Destroy(_collider);
        _collider = null;
    }

    public void ReadyToInteraction()
    {
        ActivateAllUI(false);
    }

    public virtual void StartInteraction()
    {
        _collider = gameObject.AddComponent<BoxCollider>();
        _collider.size = new Vector3(5000f, 5000f, 1f);
        useButton.EnableButton(true);
        interactionController.StartInteraction();
    }

    public virtual void UseButtonClicked()
    {
        // When the energy check fails, the flag makes ClosePanel show the energy offer once the
        // panel closes.
        if (!ManagerBase<ScoreManager>.Instance.GetScoreDetails<Energy>(ScoreType.Energy).CheckEnergyRequirement(energyRequirement))
        {
            showEnergyOffer = true;
            CloseButtonClicked();
        }
        else
        {
            if (itemController.CheckIsDecorationBroken())
            {
                CloseButtonClicked();
                return;    
            }
            
            itemController.ApplyInteractionResult();
            // The duration returned by the animation is used as the slider's ease time.
            var easeDuration = interactionController.PlayInteractionAnimation();
            RefreshProgress(easeDuration);
            if (IsProgressCompleted)
                FinishInteraction();
        }
    }

    /// <summary>
    /// Turns off both buttons and the use-button tween before asking the controller to finish;
    /// isImmediate is true only when called from CloseButtonClicked.
    /// </summary>
    protected void FinishInteraction(bool isImmediate = false)
    {
        useButton.EnableButton(false);
        useButtonTween.enabled = false;
        closeButton.EnableButton(false);
        interactionController.FinishInteractionRequest(isImmediate);
    }

    protected virtual void RefreshProgress(float easeDuration)
    {
        // A completed interaction pins the bar to 1, whatever GetProgressValue returns.
        if (IsProgressCompleted)
            interactionProgress.SetTarget(1f, easeDuration);
        else
            interactionProgress.SetTarget(GetProgressValue(), easeDuration);
    }

    /// <summary>
    /// false turns touch off and blocks pop-ups; true restores both.
    /// </summary>
    private void ActivateAllUI(bool activate)
    {
        ManagerBase<TouchManager>.Instance.EnableTouch(activate);
        ManagerBase<PopUpManager>.Instance.BlockPopUps = !activate;
    }

    private void Awake()
    {
        Instance = this as T;
        _collider = GetComponent<BoxCollider>();
        _alignTable = GetComponentInChildren<UITable>();
        // Falls back to the controller on the character held by CharacterManager.
        if (interactionController == null)
            interactionController = ManagerBase<CharacterManager>.Instance.character.GetComponent<PlayerInteractionController>();
        if (useButton == null)
            SingletonComponent<LogManager>.Instance.logError("UseButton is null", LogPriority.Exception, "InteractionPanelUIBase", "Start", null);
        if (closeButton == null)
            SingletonComponent<LogManager>.Instance.logError("CloseButton is null", LogPriority.Exception, "InteractionPanelUIBase", "Start", null);
        if (progressLabel == null)
            SingletonComponent<LogManager>.Instance.logError("ProgressLabel is null", LogPriority.Exception, "InteractionPanelUIBase", "Start", null);
        useButton.EnableButton(false);
        useButtonTween.enabled = false;
        closeButton.EnableButton(false);
    }

    protected abstract float GetProgressValue();

    protected abstract void RefreshDescription();

    public bool IsActiveDecoration(int generatedDecorationId)
    {
        return itemController.generatedDecorationId == generatedDecorationId;
    }
}
