/*
 * Base for popups. Init reads optional data, focuses a FocusUIBase target and blocks touch input.
 * It also adds a PopUpCloser child that closes the popup when tapped outside, parents the popup to
 * the UI and positions it from its panel depth. It then shows a shared darkening background with
 * camera blur and plays an appear sound. DestroyPopup undoes this in order: it re-enables touch,
 * tells PopUpManager, restores any borrowed character transform, and then moves the darkening
 * background under the next active popup or removes it. The static background panel is shared by
 * all popups.
 */
using System;
using System.Collections.Generic;
using FluxCore;
using MiniGames.UI.Effect;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PopUpBase : BaseUI
{
    /// <summary>
    /// One darkening panel for all popups, kept one depth below the topmost popup that darkens.
    /// </summary>
    protected static UIPanel DarkenBackgroundPanel;

    /// <summary>
    /// When closeFromOutside is set, this sprite gets a BoxCollider sized to it if it has none; if
    /// unassigned, a child named "Background" is used.
    /// </summary>
    public UISprite background;

    public bool activateImmediately = true;

    /// <summary>
    /// When true, Init adds a PopUpCloser child whose finished tween destroys the popup.
    /// </summary>
    public bool closeFromOutside = true;

    public bool darkenPopUpBackground = true;

    public PopUpDataBase popUpData;

    public bool queable;

    /// <summary>
    /// Invoked from OnDestroy, whichever way the popup is destroyed.
    /// </summary>
    protected Action lastAction;
    /// <summary>
    /// When null, the popup is parented to the center anchor.
    /// </summary>
    protected GameObject parentGo;

    /// <summary>
    /// Read from the UIPanel in SetParent; the darkening panel is placed at this value minus one.
    /// </summary>
    protected int depth;

    /// <summary>
    /// Character transform snapshot taken by the first GetCharacter call and restored in
    /// DestroyPopup.
    /// </summary>
    private TransformData _savedCharacterTransform;

    /// <summary>
    /// Subclasses override this; returning null skips the sound.
    /// </summary>
    protected virtual string onStartSoundFx
    {
        get
        {
            return "sfx_popup_default_appear";
        }
    }

    public bool CheckSource(string source)
    {
        return popUpData.Source == source;
    }

    public void ClosePopUpAnimation()
    {
        // The popup root must have a UITweener; playing it in reverse plays the close animation,
        // and its end destroys the popup.
        UITweener tweener = this.gameObject.GetComponent<UITweener>();
        EventDelegate.Add(tweener.onFinished, DestroyPopup);
        tweener.PlayReverse();
    }

    public virtual void DestroyPopup()
    {
        ManagerBase<TouchManager>.Instance.EnableTouch(true);
        // ClosePopUp runs before ActivatePopUpBg(false), so GetActivePopUp already returns the
        // next popup when the background is moved.
        if (ManagerBase<PopUpManager>.IsManagerActive())
        {
            ManagerBase<PopUpManager>.Instance.ClosePopUp(this);
            GiveCharacterBack();
        }

        if (darkenPopUpBackground)
        {
            ActivatePopUpBg(false);
        }

        Destroy(this.gameObject);
    }

    public Dictionary<string, object> GetSourceExtra()
    {
        var extra = new Dictionary<string, object>();
        extra.Add("source", popUpData.Source);
        extra.Add("sourceType", popUpData.SourceType);
        return extra;
    }

    protected GameObject GetCharacter()
    {
        GameObject result;
        // Only the first call fetches the UI character and snapshots its transform; later calls
        // keep that original snapshot for GiveCharacterBack.
        if (_savedCharacterTransform == null)
        {
            result = ManagerBase<CharacterManager>.Instance.GetCharacterForUi();
            _savedCharacterTransform = result.transform.CloneTransform();
        }
        else
        {
            result = ManagerBase<CharacterManager>.Instance.character;
        }

        return result;
    }

    protected override void Init()
    {
        base.Init();
        
        if (popUpData != null)
        {
            // Data can only turn darkening off; a true value leaves the inspector setting as it
            // is.
            if (!popUpData.DarkenPopUpBackground)
            {
                darkenPopUpBackground = popUpData.DarkenPopUpBackground;
            }

            if (popUpData.ToFocusComponentType != null || popUpData.ToFocusObject != null)
            {
                FocusUIBase focusUIBase;
                // An explicit component type is used when given; otherwise any FocusUIBase on this
                // object is used.
                if (popUpData.ToFocusComponentType != null)
                {
                    focusUIBase = GetComponent(popUpData.ToFocusComponentType) as FocusUIBase;
                }
                else
                {
                    focusUIBase = GetComponent<FocusUIBase>();
                }

                if (focusUIBase != null)
                {
                    focusUIBase.Focus(popUpData.ToFocusObject);
                }
                else
                {
                    LogManager.Instance.logError(FluxUtils.stringArrayToString(
                        "The popup ", this.gameObject.name, " does not have a FocusUI component on self. Can't focus to given object"));
                }
            }
        }

        // Touch stays disabled until DestroyPopup enables it again.
        ManagerBase<TouchManager>.Instance.EnableTouch(false);

        if (closeFromOutside)
        {
            var PopUpCloser = Extensions.AddChild(this.gameObject, "Prefabs/PopUpParts/PopUpCloser");
            PopUpCloser.transform.parent = this.transform;
            var tw = PopUpCloser.GetComponent<UIPlayTween>();
            // The closer's tween acts on the popup itself, so a tap outside plays the popup's
            // animation.
            if (tw != null)
                tw.tweenTarget = this.gameObject;
            PopUpCloser.name = "PopUpCloser";

            if (background == null)
            {
                var backObj = this.transform.FindChild("Background");
                if (backObj != null)
                {
                    background = backObj.GetComponent<UISprite>();
                }
            }

            // A collider is added only when missing, and is then resized to fit the sprite.
            if (background != null && background.GetComponent<Collider>() == null)
            {
                background.gameObject.AddComponent<BoxCollider>();
                background.gameObject.GetComponent<UISprite>().ResizeCollider();
            }

            if (tw != null)
                EventDelegate.Add(tw.onFinished, DestroyPopup);
        }
        // SetParent must run before the background is activated, because that step reads depth.
        SetParent();

        if (darkenPopUpBackground)
        {
            ActivatePopUpBg(true);
        }

        if (onStartSoundFx != null)
        {
            SingletonComponent<com.calnero.sounds.SoundManager>.Instance.PlaySound(onStartSoundFx);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (lastAction != null)
        {
            lastAction();
        }
    }

    protected virtual void SetParent()
    {
        if (parentGo == null)
        {
            Util.SetUiParent(gameObject, UIAnchor.Side.Center);
        }
        else
        {
            Util.SetUiParent(gameObject, parentGo);
        }

        // Requires a UIPanel on the popup.
        depth = this.GetComponent<UIPanel>().depth;
        PopUpManager.SetPositionFromDepth(this.transform, depth);
    }

    private void ActivateBlurEffect(bool activate)
    {
        if (Camera.main != null)
        {
            var blurEffectComponent = Camera.main.GetComponent<BlurOptimized>();

            if (blurEffectComponent != null)
            {
                blurEffectComponent.enabled = activate;
            }
        }
    }

    private void ActivatePopUpBg(bool activate)
    {
        if (activate)
        {
            // The shared panel is created lazily at depth 0; without a UIPanel on the prefab it is
            // discarded and darkening is skipped.
            if (DarkenBackgroundPanel == null)
            {
                var popUpBgObject = Extensions.AddChild(UIAnchor.Side.Center, "Prefabs/PopUpParts/PopUpBackground");
                popUpBgObject.name = "PopUpBackground";

                DarkenBackgroundPanel = popUpBgObject.GetComponent<UIPanel>();
                if (DarkenBackgroundPanel == null)
                {
                    Destroy(popUpBgObject);
                    return;
                }
                DarkenBackgroundPanel.depth = 0;
                PopUpManager.SetPositionFromDepth(DarkenBackgroundPanel.transform, DarkenBackgroundPanel.depth);
            }

            // Only the first active popup fades the background in, enables its input-blocking
            // collider and turns blur on; later popups just move it.
            if (ManagerBase<PopUpManager>.Instance.ActivePopUpCount == 1)
            {
                DarkenBackgroundPanel.GetComponentInChildren<TweenColor>().PlayForward();
                BoxCollider bgCollider = DarkenBackgroundPanel.GetComponent<BoxCollider>();
                bgCollider.enabled = true;
                ActivateBlurEffect(true);
            }

            // Placed just under this popup; for example, popup depth 10 puts the background at 9.
            DarkenBackgroundPanel.depth = depth - 1;
            PopUpManager.SetPositionFromDepth(DarkenBackgroundPanel.transform, DarkenBackgroundPanel.depth);
        }
        else
        {
            PopUpBase activePopUp = ManagerBase<PopUpManager>.Instance.GetActivePopUp();
            if (activePopUp == null)
            {
                // No popup is left, so the background is removed and blur turned off.
                DestroyDarkenBackground();
                ActivateBlurEffect(false);
            }
            else if (activePopUp.darkenPopUpBackground && DarkenBackgroundPanel != null)
            {
                // The next popup also darkens, so the background moves under it.
                DarkenBackgroundPanel.depth = activePopUp.depth - 1;
                PopUpManager.SetPositionFromDepth(DarkenBackgroundPanel.transform, DarkenBackgroundPanel.depth);
            }
            else
            {
                DestroyDarkenBackground();
            }
        }
    }

    private void DestroyDarkenBackground()
    {
        if (DarkenBackgroundPanel != null)
        {
            Destroy(DarkenBackgroundPanel.gameObject);
        }
        // Clearing the static reference makes the next activation create a new panel.
        DarkenBackgroundPanel = null;
    }

    private void GiveCharacterBack()
    {
        if (_savedCharacterTransform != null)
        {
            // Puts the character back where it was before GetCharacter borrowed it.
            ManagerBase<CharacterManager>.Instance.character.transform.SetTransformData(_savedCharacterTransform);
        }
    }
}
