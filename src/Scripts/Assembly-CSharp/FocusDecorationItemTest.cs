/*
 * Context-menu helper that finds the decoration panel focus control in the scene and resolves the
 * serialized name to decoration details from the storage manager's decoration collection. It then
 * focuses the panel on them; a missing control or an unknown name only logs an error.
 */
using UnityEngine;

public class FocusDecorationItemTest : MonoBehaviour
{
  [SerializeField]
  private string decorationItemName = string.Empty;

  [ContextMenu("Focus")]
  private void Focus()
  {
    DecorationPanelFocusControl panelFocusControl = FindObjectOfType<DecorationPanelFocusControl>();
    if (panelFocusControl == null)
    {
      Debug.LogError("Needs 'DecorationPanelFocusControl' in scene to work");
    }
    else
    {
      ItemBase detailsByName = ManagerBase<StorageManager>.Instance.decorItemCollection.GetDecorationDetailsByName(this.decorationItemName);
      if (detailsByName == null)
      {
        Debug.LogError("Decoration item with name '" + this.decorationItemName + "' couldn't be found");
      }
      else
      {
        panelFocusControl.Focus(detailsByName);
      }
    }
  }
}
