/*
 * Context-menu helper that asks the scene's style shop market focus control to focus the item with
 * the given name.
 */
using UnityEngine;

public class FocusStyleShopCustomizableItem : MonoBehaviour
{
  public string customizableItemName = "evlevo_bodypart_facialhair_beard_spaniard";

  [ContextMenu("Focus")]
  private void Focus()
  {
    FindObjectOfType<StyleShopMarketPanelFocusControl>().Focus(this.customizableItemName);
  }
}
