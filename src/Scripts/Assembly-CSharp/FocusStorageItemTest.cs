/*
 * Context-menu helper for the storage panel: it resolves the name through the same decoration
 * collection lookup the decoration helper uses. It then focuses the scene's storage panel control
 * on the result, and logs and stops if either lookup fails.
 */
using UnityEngine;

public class FocusStorageItemTest : MonoBehaviour
{
  [SerializeField]
  private string storedItemName = string.Empty;

  [ContextMenu("Focus")]
  private void Focus()
  {
    StoragePanelFocusControl focusControl = FindObjectOfType<StoragePanelFocusControl>();
    if (focusControl == null)
    {
      Debug.LogError("Needs 'StoragePanelFocusControl' in scene to work");
    }
    else
    {
      ItemBase detailsByName = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(this.storedItemName);
      if (detailsByName == null)
      {
        Debug.LogError("Decoration item with name '" + this.storedItemName + "' couldn't be found");
      }
      else
      {
        focusControl.Focus(detailsByName);
      }
    }
  }
}
