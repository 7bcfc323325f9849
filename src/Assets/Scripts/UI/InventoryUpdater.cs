/*
 * Displays one currency's amount on a LabelEaseCounter and retargets the counter when the
 * inventory reports a change. Start sets up the counter with the current amount and a formatter,
 * calls Init, and then pushes that amount once. Subscribe and CancelSubscription register and
 * unregister with InventoryManager.
 */
using System;
using UnityEngine;
using FluxCore;

[RequireComponent(typeof(LabelEaseCounter))]
public class InventoryUpdater : BaseUI, IInventorySubscriber
{
    #region Members

	// Public Members
    
	public CurrencyTypes cType;

	// Private Members
    
	private LabelEaseCounter labelEaseCounter;

    #endregion

    #region Private Methods

    private string NumberToStringWithThousandSeperator(int amount)
    {
        // Groups thousands with N0, then turns commas into spaces. Example: 1234567 becomes "1 234
        // 567" where the culture separator is a comma.
        return String.Format("{0:N0}", amount).Replace(",", " ");
    }

    private void Start()
    {
        labelEaseCounter = GetComponent<LabelEaseCounter>();

        if (labelEaseCounter != null)
        {
            labelEaseCounter.Init(InventoryManager.Instance.GetCurrentCurrency(cType), NumberToStringWithThousandSeperator);
        }

        Init();

        //we will update what is current
        int current = InventoryManager.Instance.GetCurrentCurrency(cType);

        // Old and new values are equal here, so the else branch applies.
        InventoryRefreshed(cType, current, current);
    }

    #endregion

    #region Public Methods

    public void CancelSubscription()
    {
        if (InventoryManager.IsManagerActive())
        {
            InventoryManager.Instance.RemoveDelegate(this);
        }
    }        

    public void InventoryRefreshed(CurrencyTypes currencyType, int oldValue, int newValue)
    {
        if (cType == currencyType && labelEaseCounter != null)
        {
            // Only an increase uses the one-argument SetTarget; equal or lower values pass 0 as
            // the second argument.
            if (newValue > oldValue)
            {
                labelEaseCounter.SetTarget(newValue);
            }
            else
            {
                labelEaseCounter.SetTarget(newValue, 0);
            }
        }
    }

    public void Subscribe()
    {
        InventoryManager.Instance.AddDelegate(this);
    }

    #endregion
}
