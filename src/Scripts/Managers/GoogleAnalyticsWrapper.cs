using GoogleAnalytics;

/// <summary>
/// The logger that sends the game's log to Google Analytics: each line its LogConverter turns into an event becomes a
/// hit of the tracker for the tracking code set. Lines of the payment classes go only when payment logging is on.
/// </summary>
public class GoogleAnalyticsWrapper : ILogReceiver
{
    public LogConverter logConverter;

    private GoogleAnalyticsTracker tracker;
    private bool paymentLogging;

    public void SetTrackingCode(string trackingCode)
    {
        tracker = new GoogleAnalyticsTracker(trackingCode);
    }

    public void SetPaymentLogging(bool isEnabled)
    {
        paymentLogging = isEnabled;
    }

    public void receive(LogRecord record)
    {
        if (tracker == null || logConverter == null)
        {
            return;
        }
        if (!paymentLogging && record.className != null && record.className.Contains("Payment"))
        {
            return;
        }

        LogConverter.AnalyticsEvent analyticsEvent = logConverter.Convert(record);
        if (analyticsEvent != null)
        {
            tracker.LogEvent(analyticsEvent.category, analyticsEvent.action, analyticsEvent.label, analyticsEvent.value);
        }
    }
}
