/*
 * Seed-selection state of the farm input state machine. Entering it opens the seed selection panel
 * through UIManager, lifts the chosen plot to y 0.1 with an OutlineGlow, targets the panel at it
 * and hides the time buyout. processInput stays put for None, unknown intents or the same plot;
 * DefaultState undoes the focus and returns FarmStateDefault, and a different plot undoes it and
 * builds a new selection state. The default interactable asks FarmUserControl for DefaultState on
 * press down.
 */
using System.Collections.Generic;
using UnityEngine;

public class FarmStateSeedSelection : IFarmState
{

    public FarmEntityIngamePlot FocusedFarmPlot { get; private set; }

    /// <summary>
    /// Sent with false on entry and true on both exit paths.
    /// </summary>
    private List<UITypes> affectedUIList = new List<UITypes>
            {
                UITypes.Inventory,
                UITypes.NeedMenu
            };
    /// <summary>
    /// Saved before the lift; both exit paths write it back.
    /// </summary>
    private Vector3 focusedPlotPreviousPosition;

    public FarmStateSeedSelection(IUserIntractable interactedFarmPlot)
    {
        ManagerBase<UIManager>.Instance.ActivateUI(FarmSeedSelectionPanel.Instance.gameObject, null,
                false, affectedUIList);
        // A null or non-plot argument leaves this null, and the next line throws.
        this.FocusedFarmPlot = interactedFarmPlot as FarmEntityIngamePlot;

        focusedPlotPreviousPosition = FocusedFarmPlot.transform.position;
        // Only y changes to 0.1; transform.transform is the same Transform.
        FocusedFarmPlot.transform.transform.position = new Vector3(focusedPlotPreviousPosition.x, 0.1f , focusedPlotPreviousPosition.z);
        FocusedFarmPlot.gameObject.AddComponent<OutlineGlow>().toColor = new Color(0.5f,0.5f,0.5f,1f);

        FarmSeedSelectionPanel.Instance.setTargetFarmPlot(interactedFarmPlot as FarmEntityIngamePlot);
        FarmSeedSelectionPanel.Instance.showSeedSelectionPanel();
        FarmTimeBuyoutControl.Instance.hideBuyout();
    }


    public IFarmState processInput(FarmStateInput farmStateInput) {        
        if (farmStateInput.Intent == FarmStateIntent.None)
        {
            return this;
        }
        if (farmStateInput.Intent == FarmStateIntent.DefaultState) 
        {
			ManagerBase<UIManager>.Instance.ActivateUI(FarmSeedSelectionPanel.Instance.gameObject, null,
                true, affectedUIList);
            FarmSeedSelectionPanel.Instance.hideSeedSelectionPanel();
            FarmSeedSelectionPanel.Instance.releaseTargetFarmPlot();
            GameObject.Destroy(FocusedFarmPlot.gameObject.GetComponent<OutlineGlow>());
            FocusedFarmPlot.transform.position = focusedPlotPreviousPosition;
            return new FarmStateDefault();
        }
        if (farmStateInput.Intent == FarmStateIntent.SeedSelection) 
        {
            // Reselecting the focused plot is a no-op; a non-plot object becomes null through as
            // and falls through to switching.
            if(farmStateInput.IntractableObject as FarmEntityIngamePlot == FocusedFarmPlot)
            {
                return this;
            }
			// The panel is not hidden here; the new state's constructor retargets and shows it.
			ManagerBase<UIManager>.Instance.ActivateUI(FarmSeedSelectionPanel.Instance.gameObject, null,
                true, affectedUIList);
            FarmSeedSelectionPanel.Instance.releaseTargetFarmPlot();
            GameObject.Destroy(FocusedFarmPlot.gameObject.GetComponent<OutlineGlow>());
            FocusedFarmPlot.transform.position = focusedPlotPreviousPosition;

            return new FarmStateSeedSelection(farmStateInput.IntractableObject);
        }
        return this;
    }
    

    public IUserIntractable getDefaultUserIntractable(){
        return new DefaultIntractable();
    }


    private class DefaultIntractable : IUserIntractable
    {
        public void OnDown()
        {
            FarmUserControl.Instance.processStateInput(FarmStateInput.Create(FarmStateIntent.DefaultState, this));
        }

        public void OnUp()
        {
        }

        public void OnClick()
        {
        }

        public void OnDrag(Touch touch, bool exceedClickTreshold)
        {
        }

        public void OnHold()
        {
            Debug.LogError("HOLDING SEED");
        }
    }
}
