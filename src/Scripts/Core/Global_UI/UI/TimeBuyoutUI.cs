/*
 * Shows the time left on a timed entry and its gem price, and lets the player spend gems to finish
 * the entry at once. init stores the target, starts a self-destruct timer and a refresh loop that
 * redraws the labels every 0.2 s, and attaches the click handler to the button. Every ending goes
 * through startDestroySequence: the timer running out, an entry that has expired or is missing,
 * and any click, whether it was paid for or not. That method stops the coroutines, runs the
 * deletion callback and destroys the game object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FluxCore;
using FluxCore.Adaptors;

public class TimeBuyoutUI : MonoBehaviour 
{
    [SerializeField]
    private UISprite image;
    [SerializeField]
    private UIButton buyoutButton;
    [SerializeField]
    private UILabel priceLabel;
    [SerializeField]
    private UILabel timeLeftLabel;

    private Action onDeletionAction;
    
    public ICanTimeBuyout targetTimeBuyoutable
    {
        get;
        private set;
    }

    /// <summary>
    /// Seconds from now on the server clock until the entry's begin date plus its duration; the
    /// value goes negative once the entry has run out.
    /// </summary>
    private double secondsLeft
    {
        get
        {
            return (targetTimeBuyoutable.ActiveTimeEntry.beginDate.AddSeconds(targetTimeBuyoutable.ActiveTimeEntry.durationSeconds) - FluxCore.Adaptors.Timestamp.GetServerDateTime()).TotalSeconds;
        }
    }

	/// <summary>
	/// destroySelfInSeconds limits how long the panel stays up even if the entry has not finished
	/// yet.
	/// </summary>
	public void init(ICanTimeBuyout timeBuyoutable, float destroySelfInSeconds, Action onDeleteCallback = null)
    {
        targetTimeBuyoutable = timeBuyoutable;

        onDeletionAction = onDeleteCallback;

        StartCoroutine(destroySelf(destroySelfInSeconds));
        StartCoroutine(updateTime(0.2f));

        if (image != null)
            ManagerBase<AtlasManager>.Instance.SetSprite(image, timeBuyoutable.ThumbnailInformation(), null);

        // If no button was assigned, one is added to this object so the click handler still has
        // something to attach to.
        if (buyoutButton == null)
            buyoutButton = gameObject.AddComponent<UIButton>();
        buyoutButton.onClick.Add(new EventDelegate(() =>
        {
            // The entry may have been removed by the time of the click, so a purchase only goes
            // ahead while TimeManager still lists the entry's key.
            if (this.targetTimeBuyoutable == null ||
                this.targetTimeBuyoutable.ActiveTimeEntry == null ||
                !SingletonComponent<TimeManager>.Instance.activeEntryExists(targetTimeBuyoutable.ActiveTimeEntry.subscribeKey))
            {
                SingletonComponent<LogManager>.Instance.logError("Time Buyout requested but the related log was not found");
                startDestroySequence();

                return;
            }

            // The price is worked out from the time left at the moment of the click, not from the
            // value last shown on the label.
            com.calnero.xml.Currency gemCurrency = new com.calnero.xml.Currency(CurrencyTypes.Gem, convertSecondsToGem(secondsLeft, targetTimeBuyoutable.CashPerSecond));

            // If the check passes, the gems are taken, the time entry is deleted and the target
            // gets OnTimeBuyoutAction; if the target is an in-game farm entity linked to a
            // producer, the producer-finished event is fired as well.
            if (ManagerBase<InventoryManager>.Instance.CheckCurrency(gemCurrency, true))
            {
                ManagerBase<InventoryManager>.Instance.DecreaseInventoryItem(gemCurrency, 0, 0);
                SingletonComponent<TimeManager>.Instance.deleteTimeEntry(targetTimeBuyoutable.ActiveTimeEntry.subscribeKey);

                targetTimeBuyoutable.OnTimeBuyoutAction();

                if (targetTimeBuyoutable is FarmEntityIngameBase
                    && ((targetTimeBuyoutable as FarmEntityIngameBase).LinkedFarmEntityBase is FarmEntityProducer))
                {
                    ManagerBase<FarmManager>.Instance.fireProducerFinishedEvent((targetTimeBuyoutable as FarmEntityIngameBase).LinkedFarmEntityInstance);
                }

                startDestroySequence();

                return;
            }

            // The panel also closes when the currency check fails.
            startDestroySequence();

            return;
        }));
    }

    private IEnumerator updateTime(float frequency)
    {
        while(true)
        {
            if(this.targetTimeBuyoutable == null ||
                this.targetTimeBuyoutable.ActiveTimeEntry == null ||
                !SingletonComponent<TimeManager>.Instance.activeEntryExists(targetTimeBuyoutable.ActiveTimeEntry.subscribeKey))
            {
                startDestroySequence();

                break;
            }

            // secondsLeft reads the server time on every call, so it is read once per tick to keep
            // the time label and the price in step.
            double storedSecondsLeft = secondsLeft;

            if (storedSecondsLeft <= 0)
            {
                startDestroySequence();
                
                break;
            }

            if (timeLeftLabel != null)
                timeLeftLabel.text = toTimeString(storedSecondsLeft);
            if (priceLabel != null)
                priceLabel.text = convertSecondsToGem(storedSecondsLeft, targetTimeBuyoutable.CashPerSecond).ToString();

            yield return new UnityEngine.WaitForSeconds(frequency);
        }
    }

    /// <summary>
    /// Formats the value as HH:MM:SS, adding a leading zero to any part under 10; hours are not
    /// wrapped at 24. Example: 3725.4 s gives 1 h, leaving 125.4, then 2 min, leaving 5.4, then 5
    /// s, so "01:02:05".
    /// </summary>
    private string toTimeString(double totalSeconds)
    {
        float remainingSeconds = (float)totalSeconds;
        int hour = Mathf.FloorToInt(remainingSeconds / 3600.0f);
        remainingSeconds -= hour * 3600;
        int minutes = Mathf.FloorToInt(remainingSeconds / 60.0f);
        remainingSeconds -= minutes * 60;
        int seconds = Mathf.FloorToInt(remainingSeconds);
        return (hour < 10 ? "0" + hour.ToString() : hour.ToString()) + ":" + (minutes < 10 ? "0" + minutes.ToString() : minutes.ToString()) + ":" + (seconds < 10 ? "0" + seconds.ToString() : seconds.ToString());
    }

    private IEnumerator destroySelf(float seconds)
    {
        yield return new WaitForSeconds(seconds);        
        
        startDestroySequence();
    }

    /// <summary>
    /// The coroutines are stopped first so that neither the timer nor the refresh loop starts this
    /// sequence again.
    /// </summary>
    public void startDestroySequence()
    {
        StopAllCoroutines();

        if (onDeletionAction != null)
        {
            onDeletionAction();
        }

        Util.SafetyDestroy(this.gameObject);
    }

	/// <summary>
	/// Rounds up, so any fraction of a gem costs a whole gem: 90.5 s at 0.1 gem per second is 9.05,
	/// which becomes 10. Zero or negative time gives 0 or less.
	/// </summary>
	public static int convertSecondsToGem(double totalSeconds, float gemPerSecond)
	{
		return Mathf.CeilToInt((float)totalSeconds * gemPerSecond);
	}
}
