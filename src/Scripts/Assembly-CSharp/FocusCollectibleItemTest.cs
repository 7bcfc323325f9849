/*
 * Editor helper: choosing Focus from the component's context menu finds the scene's collectible
 * focus control, looks up the named collectible item through the item manager and hands it to that
 * control. If either one is missing, it logs an error and stops.
 */
using UnityEngine;

public class FocusCollectibleItemTest : MonoBehaviour
{
  [SerializeField]
  private string collectibleItemName = "collectible_drop_bathbrush";

  [ContextMenu("Focus")]
  private void Focus()
  {
    CollectionPopUpCollectibleFocusControl collectionPopUpCollectibleFocusControl = FindObjectOfType<CollectionPopUpCollectibleFocusControl>();
    if (collectionPopUpCollectibleFocusControl == null)
    {
      Debug.LogError("Needs 'CollectionPopUpCollectibleFocusControl' in scene to work");
    }
    else
    {
      CollectibleItem item = ManagerBase<CollectibleItemManager>.Instance.GetItem(this.collectibleItemName);
      if (item == null)
      {
        Debug.LogError("CollectibleItem item with name '" + this.collectibleItemName + "' couldn't be found");
      }
      else
      {
        collectionPopUpCollectibleFocusControl.Focus(item);
      }
    }
  }
}
