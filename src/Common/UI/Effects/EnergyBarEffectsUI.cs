/*
 * Drives short visual effects on an energy icon and shows a timer bubble for the next energy
 * arrival. The fill and flash effects are coroutines started by name through PlayEffectsFor, so a
 * repeated request restarts the effect instead of stacking a second copy. Both effects share the
 * same color tween, and each resets the icon to the tween's start values when it ends. The first
 * instance to run Start registers itself in a static field so other code can reach it.
 */
using com.calnero.xml;
using System.Collections;
using System.Collections.Generic;
using FluxCore;
using UnityEngine;

public class EnergyBarEffectsUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance whose Start runs. Later instances log a critical error and leave
    /// this field unchanged.
    /// </summary>
    public static EnergyBarEffectsUI activeEnergyBarEffectsUI;

    [SerializeField]
    private UISprite energyIcon;

    [SerializeField]
    private TweenColor energyIconColorTween;
    [SerializeField]
    private TweenScale energyIconScaleTween;
    [SerializeField]
    private ShineUI shineControl;
    /// <summary>
    /// Token/value pair passed to the bubble text. Slot 1 is overwritten on each ShowEnergyTimer
    /// call, so the array is reused rather than rebuilt.
    /// </summary>
    private readonly string[] replacementList = new string[] { "seconds", "0" };

    public EnergyBarEffectsUI()
    {
    }

    public void PlayEnergyBarFillEffect()
    {
        PlayEffectsFor("FillEnergyBarEffect", 5f);
        // The shine runs alongside the 5-second fill effect.
        shineControl.StartShine(5);
    }

    public void PlayEnergyBarFlasher()
    {
        PlayEffectsFor("FlashEnergyBarEffect", 2f);
    }

    public void ShowEnergyTimer()
    {
        // The bubble only appears while energy is below its cap.
        if ( !ManagerBase<ScoreManager>.Instance.IsFull( ScoreType.Energy ) )
        {
            // The cast truncates toward zero: 12.7 seconds becomes "12".
            replacementList[1] = (( int ) ManagerBase<ScoreManager>.Instance.GetNextEnergyArrival()).ToString();

            var bubble = Extensions.AddChild(gameObject, "Prefabs/Menu/InformationBubble")
                                   .GetComponent<OneLineInfoBubble>();
            bubble.SetTextTo( "ui.menu.information.energy.timer", replacementList );
            bubble.PointTo( Vector3.zero, OneLineInfoBubble.InfoBubbleDirection.Down );
            bubble.ShiftBodyBy( -0.3f );
        }
    }

    void Start()
    {
        if (activeEnergyBarEffectsUI == null)
        {
            activeEnergyBarEffectsUI = this;   
        }
        else
        {
            FluxCore.SingletonComponent<LogManager>.Instance.logError ("Multiple UI instance", LogPriority.Critical);
        }
    }

    IEnumerator FillEnergyBarEffect( float s )
    {
        energyIconColorTween.PlayForward();
        energyIconColorTween.ResetToBeginning();
        energyIconScaleTween.PlayForward();
        energyIconScaleTween.ResetToBeginning();

        // After the wait, the icon is put back to the tweens' from values and the tweens are
        // disabled, so the icon does not stay at a mid-tween color or scale.
        yield return new WaitForSeconds( s );
        energyIcon.color = energyIconColorTween.from;
        energyIcon.transform.localScale = energyIconScaleTween.from;
        energyIconColorTween.enabled = false;
        energyIconScaleTween.enabled = false;
    }

    IEnumerator FlashEnergyBarEffect( float s )
    {
        energyIconColorTween.PlayForward();
        energyIconColorTween.ResetToBeginning();

        yield return new WaitForSeconds( s );
        energyIcon.color = energyIconColorTween.from;
        energyIconColorTween.enabled = false;
    }

    private void PlayEffectsFor( string effectName, float seconds )
    {
        // Name-based Start/StopCoroutine must match the coroutine method names exactly. Stopping
        // first means a second call restarts the effect's wait instead of running two timers on
        // the same tweens.
        StopCoroutine( effectName );
        StartCoroutine( effectName, seconds );
    }
}
