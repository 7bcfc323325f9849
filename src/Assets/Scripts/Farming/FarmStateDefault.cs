/*
 * Idle state of the farm input state machine: processInput returns itself for every intent except
 * SeedSelection, which opens a FarmStateSeedSelection on the input's object, and its default
 * interactable only scrolls the main camera on drag.
 */
using UnityEngine;

public class FarmStateDefault : IFarmState
{
    public IFarmState processInput(FarmStateInput farmStateInput) {                
        if (farmStateInput.Intent == FarmStateIntent.None)
        {
            return this;
        }
        if (farmStateInput.Intent == FarmStateIntent.DefaultState) 
        {
            return this;
        }
        if (farmStateInput.Intent == FarmStateIntent.SeedSelection) 
        {
            // The object is passed unchecked; the new state casts it to a plot and dereferences
            // it, so null or a non-plot throws.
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
        }

        public void OnUp()
        {
        }

        public void OnClick()
        {
        }

        public void OnDrag(Touch touch, bool exceedClickTreshold)
        {
            Camera.main.GetComponent<CameraScrollController>().SlideCamera(touch, false, 0f);
        }

        public void OnHold()
        {
        }
    }
}
