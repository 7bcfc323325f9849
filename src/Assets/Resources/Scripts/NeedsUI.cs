/*
 * Renders one need's button and progress bar and keeps them in step with NeedManager. Start finds
 * the icon, then calls Init and Refresh. Refresh seeds the slider, forces a redraw as if the state
 * had changed, and registers the instance in the static needUIMap by need name; OnDestroy removes
 * it again. NeedRefreshed swaps sprites, the critical background and a short icon pulse on state
 * changes, then moves the bar and sets looping or one-shot tweens by state. Clicking the button
 * locks the parent menu and opens an information bubble whose callback unlocks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.calnero.xml;

using FluxCore;

using UnityEngine;

public class NeedsUI : BaseUI, INeedSubscriber
{
    private const string BackgroundSpritePath = "Needs/NeedProgressBackground_";
    private const string ForegroundSpritePath = "Needs/NeedProgressForeground_";

    /// <summary>
    /// Registry of live instances keyed by needName; a second instance with the same name is logged
    /// and left out.
    /// </summary>
    public static readonly Dictionary<string, NeedsUI> needUIMap = new Dictionary<string, NeedsUI>();

    public string needName;

    public NeedsMenuUIController ParentController;

    [SerializeField]
    private GameObject criticalBackground;

    private TweenScale iconPulseEffect;
    private UISprite iconSprite;

    private bool isPulseAction;
    private int pulseCount;

    private SliderEase sliderEase;
    private TweenScale sliderPulseEffect;

    public void NeedButtonClicked()
    {
        ParentController.Lock(false);

        // The bubble calls back only if it closes while it is still the active bubble, so a bubble
        // replaced by another one never calls Unlock.
        NeedInformationBubbleUI.CreateBubble(this, () => ParentController.Unlock());
    }

    [ContextMenu("Refresh")]
    public void Refresh()
    {
        // The AllNeeds entry skips the need lookup and the click wiring, and is only registered in
        // the map.
        if (needName != "AllNeeds")
        {
            ActiveNeed needActiveNeed = NeedManager.Instance.GetNeedDetails(needName);

            if (sliderEase != null)
            {
                // Seeds the eased slider with the current ratio, so 45 of 150 gives 0.3.
                sliderEase.Init((float)needActiveNeed.CurrentValue / (float)needActiveNeed.Need.Capacity);
            }

            needActiveNeed.PreviousNeedState = -1;
            // We don't need to care about threshold, because NeedRefreshed method does the trick our if-statement wants.
            NeedRefreshed(needActiveNeed, 0, true);

            EventDelegate.Add(GetComponent<UIButton>().onClick, NeedButtonClicked);
        }

        if (needUIMap.ContainsKey(needName))
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString(new[] { "Duplicate NeedUI of ", needName }), LogPriority.Error, "NeedsUI", "Refresh");
        }
        else
        {
            needUIMap.Add(needName, this);
        }
    }

    protected override void OnDestroy()
    {
        if (!needUIMap.ContainsKey(needName))
        {
            LogManager.Instance.logError(FluxUtils.stringArrayToString(new[] { "No instance of NeedUI of ", needName }), LogPriority.Error, "NeedsUI", "OnDestroy");
        }
        else
        {
            needUIMap.Remove(needName);
        }

        base.OnDestroy();
    }

    private void DoStateAnimation(int state)
    {
        // State 1 is treated as critical here and in NeedRefreshed. Both tweens loop every 2
        // seconds and any one-shot pulse sequence is cancelled. For other states the tweens are
        // switched to Once so they no longer loop.
        if (state == 1)
        {
            isPulseAction = false;
            if (sliderPulseEffect != null)
            {
                sliderPulseEffect.style = UITweener.Style.Loop;
                sliderPulseEffect.duration = 2;
                sliderPulseEffect.ResetToBeginning();
                sliderPulseEffect.PlayForward();
            }

            if (iconPulseEffect != null)
            {
                iconPulseEffect.style = UITweener.Style.Loop;
                iconPulseEffect.duration = 2;
                iconPulseEffect.to = Vector3.one;
                iconPulseEffect.ResetToBeginning();
                iconPulseEffect.PlayForward();
            }
        }
        else
        {
            if (sliderPulseEffect != null)
            {
                sliderPulseEffect.style = UITweener.Style.Once;
            }

            if (iconPulseEffect != null)
            {
                iconPulseEffect.style = UITweener.Style.Once;
            }
        }
    }

    private string GetBackgroundState(ActiveNeed aNeed)
    {
        // Full takes precedence over critical, so a need at capacity reports full whatever its
        // state.
        if (aNeed.CurrentValue == aNeed.Need.Capacity)
        {
            return "full";
        }

        return aNeed.NeedState == 1 ? "critical" : "normal";
    }

    private void OnTweenFinish()
    {
        // Replays the pulse once more, so a PulseIcon sequence plays twice before isPulseAction
        // clears.
        if (isPulseAction && pulseCount < 1)
        {
            pulseCount++;
            iconPulseEffect.ResetToBeginning();
            iconPulseEffect.PlayForward();
        }
        else
        {
            isPulseAction = false;
        }
    }

    private void PulseIcon(bool isPositive)
    {
        if (iconPulseEffect != null)
        {
            isPulseAction = true;
            pulseCount = 0;
            // The icon grows to 1.15 for increases and to 1.2 for decreases, over one second.
            iconPulseEffect.to = Vector3.one * (isPositive ? 1.15f : 1.2f);
            iconPulseEffect.style = UITweener.Style.Once;
            iconPulseEffect.duration = 1f;
            iconPulseEffect.ResetToBeginning();
            iconPulseEffect.PlayForward();
        }
    }

    #region Monobehaviour Methods

    private void Start()
    {
        sliderEase = GetComponentInChildren<SliderEase>();

        Transform t = transform.Find("NeedIcon");
        // Without a NeedIcon child, iconSprite and iconPulseEffect stay null.
        if (t)
        {
            iconSprite = t.GetComponent<UISprite>();
            AtlasManager.Instance.SetSprite(iconSprite, Util.GetNeedSprite(needName), () =>
            {
                // The button's normal sprite is set only inside the callback, after the atlas
                // sprite has been applied.
                GetComponent<UIButton>().normalSprite = iconSprite.spriteName;
            });
            iconPulseEffect = t.GetComponent<TweenScale>();
            EventDelegate.Add(iconPulseEffect.onFinished, OnTweenFinish);
        }

        Init();

        Refresh();
    }

    #endregion

    #region NeedSubscriber members

    public void CancelSubscription()
    {
        if (NeedManager.IsManagerActive())
        {
            NeedManager.Instance.RemoveDelegate(this);
        }
    }

    public void NeedRefreshed(ActiveNeed aNeed, float delta, bool isTick)
    {
        // Names missing from NeedManager.NeedList, and updates for another need, leave this UI
        // unchanged.
        if (NeedManager.NeedList.Contains(needName))
       {
            if (needName != aNeed.Need.Name) return;

            float ratio = (float) aNeed.CurrentValue / aNeed.Need.Capacity;
            UIProgressBar progresBar = gameObject.GetComponentInChildren<UIProgressBar>();

            // Sprite names take the state number as a suffix, so state 1 gives
            // Needs/NeedProgressForeground_1; in that state the button sprite also gains
            // _critical.
            if (aNeed.PreviousNeedState != aNeed.NeedState)
            {
                progresBar.foregroundWidget.GetComponent<UISprite>().spriteName = ForegroundSpritePath + aNeed.NeedState;
                progresBar.backgroundWidget.GetComponent<UISprite>().spriteName = BackgroundSpritePath + aNeed.NeedState;

                AtlasManager.Instance.SetSprite(iconSprite, Util.GetNeedSprite(needName), () =>
                {
                    GetComponent<UIButton>().normalSprite = iconSprite.spriteName + (aNeed.NeedState == 1 ? "_critical" : string.Empty);
                });

                if (aNeed.NeedState == 1)
                {
                    criticalBackground.SetActive(true);

                    foreach (UITweener tween in criticalBackground.GetComponents<UITweener>())
                    {
                        tween.PlayForward();
                    }
                }
                else
                {
                    criticalBackground.SetActive(false);
                }

                // Pulses only for a change that is not a tick and lands in a non-critical state;
                // ticks never pulse.
                if (aNeed.NeedState != 1 && !isTick)
                {
                    PulseIcon(delta > 0);
                }
            }

            // In some cases ratio cannot go below .075 because of it's foreground sprite. Therefore we clamped it.
            // This is a design choice.
            ratio = Mathf.Max(0.075f, ratio);

            // Example: 0 of 100 is raised to 0.075. The eased slider animates to that target;
            // without one, the bar jumps straight there.
            if (sliderEase != null)
            {
                sliderEase.SetTarget(ratio);
            }
            else
            {
                progresBar.value = ratio;
            }

            // Runs on every refresh, so in state 1 the looping tweens restart from the beginning
            // each time.
            DoStateAnimation(aNeed.NeedState);
        }
    }

    public void Subscribe()
    {
        NeedManager.Instance.AddDelegate(this);
    }

    #endregion
}
