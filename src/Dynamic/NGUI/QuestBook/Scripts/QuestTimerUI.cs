using System;
using com.calnero.quests;
using FluxCore.Adaptors;
using UnityEngine;

/// <summary>
/// The clock of a serial quest: before it starts, its whole duration; while it runs, the time left to finish it;
/// once that is out, the time left to still buy it; hidden once the serial quest is done.
/// </summary>
public class QuestTimerUI : MonoBehaviour
{
    public TimeDifferenceUI timeLabel;

    private SerialQuest serialQuest;

    public void SetSerialQuest(SerialQuest quest)
    {
        serialQuest = quest;
        if (timeLabel == null)
        {
            UILabel label = GetComponentInChildren<UILabel>(true);
            timeLabel = NGUITools.AddMissingComponent<TimeDifferenceUI>(label != null ? label.gameObject : gameObject);
        }
        timeLabel.SetCompleteCallback(Refresh);
        Refresh();
    }

    private void Refresh()
    {
        if (serialQuest == null || serialQuest.isAccepted)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        if (!serialQuest.IsStarted)
        {
            timeLabel.GetComponent<UILabel>().text = TimeDifferenceUI.Format(TimeSpan.FromSeconds(serialQuest.Duration));
        }
        else if (serialQuest.IsRewardExpired())
        {
            timeLabel.GetComponent<UILabel>().text = TimeDifferenceUI.Format(TimeSpan.Zero);
        }
        else if (!serialQuest.IsExpired())
        {
            timeLabel.SetCountdown((serialQuest.EndDate - Timestamp.GetServerUtcDateTime()).TotalSeconds);
        }
        else
        {
            timeLabel.SetCountdown(serialQuest.TimeLeftAfterExpiration().TotalSeconds);
        }
    }
}
