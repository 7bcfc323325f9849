/*
 * Builds a minigame menu from a list of button names. Each name loads a prefab from
 * ButtonPrefabFolder and is wired to its handler. The static launchers open either this menu with
 * Play and Quit, or the MgEndGameMenu popup. The handlers open the tutorial, restart the game or
 * return to it, and each one closes the menu.
 */
using FluxCore;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameMenuPopUp : PopUpBase {
  /// <summary>
  /// A name such as "Play" becomes the prefab path "Prefabs/MiniGames/Common/UIButtons/Play".
  /// </summary>
  private const string ButtonPrefabFolder = "Prefabs/MiniGames/Common/UIButtons/";

  public static void LaunchLandingMenu() {
    ManagerBase<PopUpManager>.Instance.CreatePopUp("MgMenuPopUp", new PopUpMeta() { AutoHideUi = false, Priority = PopUpMeta.PriorityMgMenu, Data = new MiniGameMenuPopUp.PopUpData() { ButtonList = new List<string>() { "Play", "Quit" } } }, null, null);
  }

  public static void LaunchReplayMenu() {
    ManagerBase<PopUpManager>.Instance.CreatePopUp("MgEndGameMenu", new PopUpMeta() { AutoHideUi = false, Priority = PopUpMeta.PriorityMgMenu }, null, null);
  }

  // Button callback functions
  private void HowToPlayButton() {
    ManagerBase<PopUpManager>.Instance.CreatePopUp("MgTutorialPopUp", new PopUpMeta() { AutoHideUi = false, Priority = PopUpMeta.PriorityMgTutorial, Data = new MiniGameTutorialPopUp.PopUpData() { PlayAfterTutorial = false } }, null, null);
    DestroyPopup();
  }

  /// <summary>
  /// Play opens the tutorial with PlayAfterTutorial true, and only when the active game is
  /// playable. Otherwise the click is ignored and the menu stays open.
  /// </summary>
  private void PlayButton() {
    if (ManagerBase<MiniGameManager>.Instance.IsPlayable(MiniGameManager.ActiveGameName, true)) {
      SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("ENTER_PLAY"));

      ManagerBase<PopUpManager>.Instance.CreatePopUp("MgTutorialPopUp", new PopUpMeta() { AutoHideUi = false, Priority = PopUpMeta.PriorityMgTutorial, Data = new MiniGameTutorialPopUp.PopUpData() { PlayAfterTutorial = true } }, null, null);
      DestroyPopup();
    }
  }
  /// <summary>
  /// Unlike the end-game menu's restart, this one logs no reason code.
  /// </summary>
  private void RestartButton() {
    if (ManagerBase<MiniGameManager>.Instance.IsPlayable(MiniGameManager.ActiveGameName, true)) {
      MiniGameManager.ActiveGateway.RestartGame();
      DestroyPopup();
    }
  }

  private void ReturnToGameButton() {
    SingletonComponent<LogManager>.Instance.logAction(MiniGameLogHelper.GetReasonCode("ENTER_QUIT"));

    gameObject.SetActive(false);
    DestroyPopup();

    MiniGameManager.ActiveGateway.ReturnToGame();
  }

  // Unity methods
  private void Start() {
    Init();


    MiniGameMenuPopUp.PopUpData data = popUpData as MiniGameMenuPopUp.PopUpData;
    // Without button data the menu is left empty.
    if (data == null) {
      SingletonComponent<LogManager>.Instance.logError("[MiniGameMenuPopUp] PopUpData must be defined");
      return;
    }

    foreach (string button in data.ButtonList) {
      GameObject buttonObj = gameObject.AddChild(ButtonPrefabFolder + button);
      // If the prefab has no UIButton anywhere in its hierarchy, one is added to the root so that
      // the onClick lookups below find it.
      if (buttonObj.GetComponentInChildren<UIButton>() == null) buttonObj.AddComponent<UIButton>();
      // Names not listed here still get their prefab, but no click handler.
      switch (button) {
        case "Play":
          EventDelegate.Add(buttonObj.GetComponentInChildren<UIButton>().onClick, PlayButton);
          break;
        case "Quit":
          EventDelegate.Add(buttonObj.GetComponentInChildren<UIButton>().onClick, ReturnToGameButton);
          break;
        case "Replay":
          EventDelegate.Add(buttonObj.GetComponentInChildren<UIButton>().onClick, RestartButton);
          break;
        case "HowToPlay":
          EventDelegate.Add(buttonObj.GetComponentInChildren<UIButton>().onClick, HowToPlayButton);
          break;
      }
      // The table is repositioned after every added button, so the layout is correct once the loop
      // ends.
      gameObject.GetComponent<UITable>().Reposition();
    }
  }

  public class PopUpData : PopUpDataBase {
    public List<string> ButtonList;
  }
}
