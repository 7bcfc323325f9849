/*
 * Offers two exits when a minigame need runs low. Both leave through ReturnGame, and the potion
 * button also opens the collection popup afterwards.
 */
using UnityEngine;

public class MiniGameNeedLowPopUp : PopUpBase {
  public void ContinueButton() {
    ReturnGame();
  }

  public void UsePotionButton() {
    ReturnGame();
    ManagerBase<PopUpManager>.Instance.CreatePopUp("CollectionPopUp", null, null, null);
  }

  /// <summary>
  /// With an active gateway this returns to the house; without one it only closes all popups.
  /// </summary>
  private void ReturnGame() {
    if (MiniGameManager.ActiveGateway != null) {
      ManagerBase<MiniGameManager>.Instance.ReturnToHouse();
    } else {
      ManagerBase<PopUpManager>.Instance.CloseAllPopUps();
    }
  }

  private void Start() {
    Init();
  }
}
