using System.Collections.Generic;
using com.calnero.xml;
using UnityEngine;

/// <summary>
/// A button of the storage panel: the stored pieces of one item (same item, same broken and do-it-yourself state),
/// with their count. Clicked in decoration mode, it takes one piece out of storage and places it in the room; the
/// piece stays among the house's unplaced storage elements until the room is saved (a revert puts it back).
/// </summary>
public class StorageButtonUI : MonoBehaviour
{
    public List<StorageElement> storageElements = new List<StorageElement>();
    public RoomType activeRoomType = RoomType.Room;

    public UILabel quantityLabel;
    public LocalizedLabelUI nameLabel;
    public GameObject brokenMark;

    public ItemBase GetItemBase()
    {
        return storageElements.Count > 0 ? storageElements[0].Item : null;
    }

    public void RefreshUI()
    {
        ItemBase item = GetItemBase();
        if (item == null)
        {
            return;
        }

        if (quantityLabel != null)
        {
            quantityLabel.text = storageElements.Count.ToString();
        }
        if (nameLabel != null)
        {
            nameLabel.SetLocalizationTextKey(item.ItemInfo.Name);
        }
        if (brokenMark != null)
        {
            brokenMark.SetActive(storageElements[0].IsBroken());
        }

        // floor tiles and wallpapers belong to rooms, not to gardens
        UIButton button = GetComponent<UIButton>();
        if (button != null)
        {
            button.isEnabled = item.ItemInfo.Type != GeneralItemType.TiledItem || activeRoomType == RoomType.Room;
        }
    }

    public void StorageItemClicked()
    {
        if (storageElements.Count == 0 || ManagerBase<GameManager>.Instance.GameState != GameStateKeys.Decoration)
        {
            return;
        }

        StorageElement element = storageElements[storageElements.Count - 1];
        if (element.IsGeneralTypeOf(GeneralItemType.TiledItem))
        {
            PlaceTiledItem(element);
        }
        else if (element.IsGeneralTypeOf(GeneralItemType.Decoration))
        {
            PlaceDecoration(element);
        }
    }

    public void SellButtonClicked()
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("SellQuantityPopUp", new PopUpMeta { PreProcess = PrepareSellPopUp }, "Decoration");
    }

    // as the collection card's sell button does: the stored pieces, at the item's sell price
    public void PrepareSellPopUp(GameObject popUpObj)
    {
        SellQuantityController popUpController = popUpObj.GetComponent<SellQuantityController>();
        popUpController.getMaxQuantity = () => storageElements.Count;
        popUpController.getUnitPrice = () => GetItemBase().ItemInfo.CalculateSellPrice().Amount;
        popUpController.sell = Sell;
        popUpController.SetImageTo(GetItemBase().ItemInfo.Thumbnail);
    }

    private void Sell(int quantity)
    {
        Currency price = GetItemBase().ItemInfo.CalculateSellPrice();
        foreach (StorageElement element in storageElements.GetRange(storageElements.Count - quantity, quantity))
        {
            ManagerBase<StorageManager>.Instance.RemoveElementFromStorage(element);
        }
        ManagerBase<InventoryManager>.Instance.IncreaseInventoryItem(price.CurrencyType, price.Amount * quantity, 2108040);
    }

    private void PlaceDecoration(StorageElement element)
    {
        HouseManager houseManager = ManagerBase<HouseManager>.Instance;
        TakeOutOfStorage(element);

        // the button goes away with its last piece, so the house runs the creation
        houseManager.StartCoroutine(ManagerBase<StorageManager>.Instance.CreateDecoration(
            (Decoration)element.Item, element.GeneratedId, false, null, decorationItem =>
            {
                DecorationItemController controller = decorationItem.GetComponent<DecorationItemController>();
                controller.isDIYComplete = element.IsDiyComplete;
                DecorationDurability durability = decorationItem.GetComponent<DecorationDurability>();
                if (durability != null)
                {
                    durability.currentDurability = element.CurrentDurability;
                }
                controller.AddDecorationEditMenu(true);
            }));
    }

    private void PlaceTiledItem(StorageElement element)
    {
        TiledItem tiledItem = (TiledItem)element.Item;
        BackgroundGenerator generator = ManagerBase<HouseManager>.Instance.GetBackgroundGenerator(tiledItem.Type);
        if (generator == null || generator.tiledItem == null || generator.tiledItem.ItemInfo.Id == tiledItem.ItemInfo.Id)
        {
            return;
        }

        // the replaced tiles go to storage until the room is saved
        StorageElement replaced = ManagerBase<StorageManager>.Instance.AddElementToStorage(generator.tiledItem.ItemInfo.Id);
        if (replaced != null)
        {
            ManagerBase<HouseManager>.Instance.unsavedStorageElements.Add(replaced);
        }

        TakeOutOfStorage(element);
        generator.SetTiledItem(tiledItem);
        generator.Regenerate(0, 0);
    }

    private void TakeOutOfStorage(StorageElement element)
    {
        if (ManagerBase<StorageManager>.Instance.RemoveElementFromStorage(element))
        {
            ManagerBase<HouseManager>.Instance.unplacedStorageElements.Add(element);
        }
    }
}
