/*
 * Asks the player to confirm leaving a minigame. Start blocks other minigame popups and puts the
 * game's name into the title, and both answers log a reason code before closing with the
 * animation.
 */
using UnityEngine;
using FluxCore;

public class MiniGameQuitPopUp : PopUpBase {

  [SerializeField]
  private LocalizedLabelUI _titleLabel;

  public void AbortButton() {
    SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("PAUSE_QUIT_CANCEL"));
    ClosePopUpAnimation();
  }

  public void ConfirmButton() {
    SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("PAUSE_QUIT_CONFIRM"));
    ClosePopUpAnimation();
    // The game is stopped only after the closing animation has been started.
    MiniGameManager.ActiveGateway.StopGame();
  }

  private void Start() {
    Init();

    ManagerBase<PopUpManager>.Instance.MiniGameBlockPopUps = true;
    _titleLabel.SetReplacementList(new string[] { "MinigameName", MinigameExtensions.GetKey(MiniGameManager.ActiveGameName) });
  }

}
