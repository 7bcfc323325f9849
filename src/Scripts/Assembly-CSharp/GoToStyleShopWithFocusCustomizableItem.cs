/*
 * On Start, resets the scene parameters, stores the style shop market focus type and the item name
 * under the style shop focus keys, then loads the StyleShop scene with the default loading screen.
 */
using UnityEngine;

public class GoToStyleShopWithFocusCustomizableItem : MonoBehaviour
{
  public string customizableItemName = "evlevo_bodypart_skin_skyblue";

  private void Start()
  {
    ManagerBase<GameManager>.Instance.CleanSceneParameters();
    ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusType", typeof(StyleShopMarketPanelFocusControl));
    ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusInput", this.customizableItemName);
    ManagerBase<GameManager>.Instance.LoadNextScene("StyleShop", false, "DefaultLoading");
  }
}
