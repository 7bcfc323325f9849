/*
 * Debug cheat that stores a non-negative integer time scale in PlayerPrefs and then restarts
 * TimeManager's active entries; e.g. "-3" stores 3.
 */
using UnityEngine;
using FluxCore;

public sealed class TimerCheat : CheatEntityBase
{
    public TimerCheat() : base("Timer")
    {
    }

    protected override void BuildCheatActions()
    {
        cheatActions["TimeScale"] = new CheatAction((v) =>
        {
            int timeScale = int.Parse(v);
            timeScale = Mathf.Abs(timeScale); // TimeScale amount shouldn't be negative.

            PlayerPrefs.SetInt("TimeScale", timeScale);

            TimeManager.Instance.restartAllActiveEntries();
        }, UIInput.Validation.Integer, "1");
    }
}
