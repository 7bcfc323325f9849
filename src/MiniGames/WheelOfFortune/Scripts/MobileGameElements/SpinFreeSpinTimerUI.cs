using MiniGames.WheelOfFortune;
using UnityEngine;

/// <summary>
/// Writes the base timer's next-free-spin text into the UILabel on this object; Init in Start and
/// DeInit on destroy bracket the timer.
/// </summary>
public class SpinFreeSpinTimerUI : FreeSpinTimerUI
{
    private UILabel uiText;

    protected override void TimeChanged(string nextFreeSpin) {
		uiText.text = nextFreeSpin;
    }

    private void OnDestroy()
    {
        DeInit();
    }

    void Start () 
	{
        Init();
		uiText = GetComponent<UILabel>();
	}
}
