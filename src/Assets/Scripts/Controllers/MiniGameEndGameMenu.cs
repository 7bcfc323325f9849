/*
 * Offers the end-of-minigame choices of restart, quit and how-to-play. Start wires each button's
 * onClick to its handler, and every handler logs a reason code before acting.
 */
using FluxCore;
using UnityEngine;

public class MiniGameEndGameMenu : PopUpBase {
  public UIButton HowToPlayButton;
  public UIButton QuitButton;
  public UIButton RestartButton;

  // Button Callback funcs
  private void OnHowToPlayClick() {
    // Opens the tutorial with PlayAfterTutorial false, then closes this menu.
    SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("COMPLETE_TUTORIAL_WATCH"));

    ManagerBase<PopUpManager>.Instance.CreatePopUp("MgTutorialPopUp", new PopUpMeta() { AutoHideUi = false, Priority = PopUpMeta.PriorityMgTutorial, Data = new MiniGameTutorialPopUp.PopUpData() { PlayAfterTutorial = false } }, null, null);
    DestroyPopup();
  }

  private void OnQuitClick() {
    SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("COMPLETE_QUIT"));

    // The menu is hidden right away, before it is destroyed and control goes back to the game.
    gameObject.SetActive(false);
    DestroyPopup();

    MiniGameManager.ActiveGateway.ReturnToGame();
  }

  private void OnRestartClick() {
    // When the game isn't playable nothing happens: no log entry, no restart, and the menu stays
    // open.
    if (ManagerBase<MiniGameManager>.Instance.IsPlayable(MiniGameManager.ActiveGameName, true)) {
      SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("COMPLETE_RESTART"));

      MiniGameManager.ActiveGateway.RestartGame();
      DestroyPopup();
    }
  }

  // Unity methods
  private void Start() {
    Init();

    EventDelegate.Add(RestartButton.onClick, OnRestartClick);
    EventDelegate.Add(QuitButton.onClick, OnQuitClick);
    EventDelegate.Add(HowToPlayButton.onClick, OnHowToPlayClick);

  }
}
