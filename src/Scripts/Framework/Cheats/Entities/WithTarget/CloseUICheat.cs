/*
 * Hides part of the UI for a number of seconds typed by the user. Every UIAnchor under the root
 * whose name lacks "Center" is deactivated and open popups are closed. The same anchors are
 * switched back on after the wait.
 */
using UnityEngine;
using System;
using FluxCore;

class CloseUICheat : CheatEntityBase
{
    public CloseUICheat() : base("Close UI") { }

    protected override void BuildCheatActions()
    {
        cheatActions["Close UI for Seconds"] = new CheatAction((v) =>
        {
            // Non-numeric text makes int.Parse throw, and a negative entry such as "-5" becomes 5
            // seconds.
            int duration = int.Parse(v);
            duration = Mathf.Abs(duration);
            // The wait callback reuses this array, so the anchors turned back on are the ones
            // found now, not the result of a fresh search.
            UIAnchor[] anchors = Util.FindRoot(false).GetComponentsInChildren<UIAnchor>(true);
            foreach (UIAnchor anchor in anchors)
            {
                if (!anchor.name.Contains("Center")) anchor.gameObject.SetActive(false);
            }

            ManagerBase<PopUpManager>.Instance.CloseActivePopUp(); // Close any popups as camera movement is enabled while popups are open

            SingletonComponent<CoroutineManager>.Instance.wait(duration, delegate() //duration is seconds
            {
                foreach (UIAnchor anchor in anchors)
                {
                    if (!anchor.name.Contains("Center")) anchor.gameObject.SetActive(true);
                }
            });


        }, UIInput.Validation.Integer, "0");
    }
}
