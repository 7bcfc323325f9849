/*
 * Shows the active game's final score and offers restart, return or close.
 */
using UnityEngine;

public class MiniGameReplayPopUp : PopUpBase {
  public UILabel ScoreLabel;

  public void HowToPlayButton() {
    DestroyPopup();
  }

  /// <summary>
  /// The popup closes only when the game is playable, and it is destroyed before the restart
  /// begins.
  /// </summary>
  public void RestartButton() {
    if (ManagerBase<MiniGameManager>.Instance.IsPlayable(MiniGameManager.ActiveGameName, true)) {
      DestroyPopup();
      MiniGameManager.ActiveGateway.RestartGame();
    }
  }

  public void ReturnToGameButton() {
    DestroyPopup();
    MiniGameManager.ActiveGateway.ReturnToGame();
  }

  private void Start() {
    Init();

    ScoreLabel.text = MiniGameManager.ActiveGateway.FinalScore.ToString();
  }
}
