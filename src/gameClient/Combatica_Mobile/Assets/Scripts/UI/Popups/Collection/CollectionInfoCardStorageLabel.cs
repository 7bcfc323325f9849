/*
 * Shows a card's stored count and styles the label as empty when the count is zero. The printed
 * number comes from the manager, not from newQuantity, which only decides the empty styling. Items
 * with a stack limit print as "3/10" and others as "x3". The label listens for item changes and
 * updates only for the related card's item.
 */
using UnityEngine;

public class CollectionInfoCardStorageLabel : BaseUI ,ICollectionSubscriber
{
	public CollectionInfoCardController relatedInfoCard;
	public UILabel storageLabel;
    
    public bool updateColor;
    public bool updateBorderColor;
    public GameObject emptyMask;
    
    public void SetStorageLabelTo(int newQuantity)
	{
		// Negative counts are rejected before any part of the label changes.
		if(newQuantity < 0){
			Debug.LogError("Can't set it below 0");
			return;
		}
        // Color updates are opt-in for each instance through updateColor and updateBorderColor.
        // The normal colors are applied first and overwritten below when the count is zero.
        if(updateColor)
		    storageLabel.color = new Color(75f / 255f, 13f / 255f, 16f / 255f);

        if(updateBorderColor)
            storageLabel.effectColor = ColorHelper.HexStrToColor("581F1F");

        if (ManagerBase<CollectibleItemManager>.Instance.GetItem(relatedInfoCard.ItemId).ItemInfo.HasStackLimit()) {
            storageLabel.text = ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(relatedInfoCard.ItemId) + "/" + 
                                ManagerBase<CollectibleItemManager>.Instance.GetItem(relatedInfoCard.ItemId).ItemInfo.GetStackLimit();
        }
        else {
            storageLabel.text = "x" + ManagerBase<CollectibleItemManager>.Instance.GetPlayerItemQuantity(relatedInfoCard.ItemId);
        }

        if (newQuantity == 0) {
            if(updateColor)
                storageLabel.color = new Color(184f / 255f, 20f / 255f, 20f / 255f);

            if(updateBorderColor)
                storageLabel.effectColor = ColorHelper.HexStrToColor("AD1F1F");

            // emptyMask is optional; when present, it shows only at zero.
            if(emptyMask != null)
                emptyMask.SetActive(true);
        }
        else if(emptyMask != null) {
            emptyMask.SetActive(false);
        }
    }
    
	// Use this for initialization
	void Start ()
	{
		Init();
	}

	#region ICollectionSubscriber implementation

    public void CancelSubscription() {
        if(ManagerBase<CollectibleItemManager>.IsManagerActive())
            ManagerBase<CollectibleItemManager>.Instance.RemoveDelegate(this);
    }

    public void OnPlayerItemChange(int itemId, int oldValue, int newValue) {
		// ItemId is -1 for a card without an item, so such a card never matches a real change.
		if(relatedInfoCard.ItemId == itemId)
			SetStorageLabelTo(newValue);
	}

	public void OnPlayerTypeStorageChange(int typeId, int oldLevel, int newLevel)
	{}

    public void Subscribe() {
		ManagerBase<CollectibleItemManager>.Instance.AddDelegate(this);
	}

	#endregion
}
