/*
 * Shows a text message in a popup, taken from PopUpData when provided, otherwise from the
 * inspector's message field, and destroys itself once the close tween ends.
 */
using System;
using UnityEngine;

public class InfoPopUp : PopUpBase {

  public string message;
  public UIButton closeButton;

  /// <summary>
  /// Writes to the first UILabel among the children, the same label Start fills.
  /// </summary>
  public void UpdateMessage(string newMessage) {
    gameObject.GetComponentInChildren<UILabel>().text = newMessage;
  }

  private void CloseButtonClicked() {
    DestroyPopup();
  }

  // Unity Methods
  private void Start() {
    Init();

    // Add tween
    closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
    // Add tween callback for delete object later, after tween has finished
    EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);

    // A missing or differently typed popup data object leaves the inspector message in place.
    PopUpData data = popUpData as PopUpData;
    if (data != null) {
      message = data.Message;
    }
    gameObject.GetComponentInChildren<UILabel>().text = message;
  }

  public class PopUpData : PopUpDataBase {
    public String Message;
  }
}
