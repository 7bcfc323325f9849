/*
 * Shows a "current/max" label for one storage type and subtype. SetStorageTypes, or Start if that
 * was never called, resolves the capacity details. Start then asks StorageManager to update the
 * capacity before drawing the label. Storage add and remove events redraw the label, level changes
 * repeat the update first, and repairs change nothing.
 */
using FluxCore;
using UnityEngine;

public class StorageCapacityUI : BaseUI, IStorageSubscriber, ILevelSubscriber
{
    public UILabel capacityLabel;
    public int subType;
    public StorageType type;
    private StorageCapacity storageCapacity;

    public void RefreshCapacity()
    {
        // The maximum is looked up by type and subtype each time, while the current count uses the
        // cached capacity details.
        var max = StorageManager.Instance.GetMaxStorageCapacity(type, subType);
        var current = StorageManager.Instance.GetCurrentQuantityOfStorage(storageCapacity);
        capacityLabel.text = current + "/" + max;
    }

    /// <summary>
    /// The subtype defaults to 0. Calling this before Start means Start keeps these details instead
    /// of resolving its own.
    /// </summary>
    public void SetStorageTypes(StorageType t, int st = 0)
    {
        type = t;
        subType = st;
        storageCapacity = StorageManager.Instance.GetStorageCapacityDetails(type, subType);
    }

    private void Start()
    {
        Init();
        if (storageCapacity == null)
        {
            storageCapacity = StorageManager.Instance.GetStorageCapacityDetails(type, subType);
        }
        if (capacityLabel == null)
        {
            // A missing label is logged and then searched for among the children.
            Debug.LogError("StorageCapacityUI --> CapacityLabel is null");
            capacityLabel = gameObject.GetComponentInChildren<UILabel>();
        }
        UpdateStorageCapacity();
    }

    private void UpdateStorageCapacity()
    {
        StorageManager.Instance.UpdateStorageCapacity(type, subType);
        RefreshCapacity();
    }

    #region Subscription
    public void CancelSubscription()
    {
        if (StorageManager.IsManagerActive())
        {
            StorageManager.Instance.RemoveDelegate(this);
        }
        if (LevelManager.IsManagerActive())
        {
            LevelManager.Instance.RemoveDelegate(this);
        }
    }

    public void StorageElementAdded(StorageElement sElement)
    {
        RefreshCapacity();
    }

    public void StorageElementRemoved(StorageElement sElement)
    {
        RefreshCapacity();
    }

    /// <summary>
    /// Repairs leave the count unchanged.
    /// </summary>
    public void StorageElementRepaired(StorageElement sElement)
    {
    }

    public void Subscribe()
    {
        StorageManager.Instance.AddDelegate(this);
        LevelManager.Instance.AddDelegate(this);
    }

    public void LevelRefreshed(string prefName, int oldValue, int newValue)
    {
        UpdateStorageCapacity();
    }

    #endregion
}
