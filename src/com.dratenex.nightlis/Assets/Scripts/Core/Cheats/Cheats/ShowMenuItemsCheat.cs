/*
 * Debug cheat that sets the "ShowAllMenuItems" PlayerPrefs flag to 1 (All) or 0 (OnlyActivated),
 * saves it at once and logs the change.
 */
using FluxCore;
using UnityEngine;

public sealed class ShowMenuItemsCheat : CheatEntityBase
{
    public ShowMenuItemsCheat() : base("ShowMenuItems")
    {
    }

    protected override void BuildCheatActions()
    {
        // The typed value is not used; only the flag is written.
        cheatActions["All"] = new CheatAction((string v) =>
        {
            PlayerPrefs.SetInt("ShowAllMenuItems", 1);
            PlayerPrefs.Save();
            LogManager.Instance.log("Show All Menu Items --> True", LogPriority.Low);
        }, UIInput.Validation.Integer, string.Empty);

        cheatActions["OnlyActivated"] = new CheatAction((string v) =>
        {
            PlayerPrefs.SetInt("ShowAllMenuItems", 0);
            PlayerPrefs.Save();
            LogManager.Instance.log("Show All Menu Items --> False", LogPriority.Low);
        }, UIInput.Validation.Integer, string.Empty);
    }
}
