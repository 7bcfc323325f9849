/*
 * Same scene-parameter handoff as for a market item, but with the wardrobe focus type and a null
 * focus input, followed by loading the StyleShop scene.
 */
using UnityEngine;

public class GoToStyleShopWithFocusWardrobeItem : MonoBehaviour
{
  private void Start()
  {
    ManagerBase<GameManager>.Instance.CleanSceneParameters();
    ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusType", typeof(StyleShopWardrobePanelFocusControl));
    ManagerBase<GameManager>.Instance.AddSceneParameter("StyleShopFocusInput", null);
    ManagerBase<GameManager>.Instance.LoadNextScene("StyleShop", false, "DefaultLoading");
  }
}
