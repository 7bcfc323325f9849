/*
 * Editor context-menu helper that opens a confirmation pop-up from the inspector-set text and
 * priority, logging ACCEPT or DECLINE as errors when either button fires.
 */
using UnityEngine;

public class ConfirmationPopUpCreator : MonoBehaviour
{
    public string title;
    public string message;
    public string acceptButton;
    public string declineButton;
    public int priority;

    [ContextMenu("Create")]
    public void Create()
    {
        ConfirmationPopUp.CreatePopUp(title, message, acceptButton,
        new EventDelegate(() => { Debug.LogError("ACCEPT"); }),
        declineButton,
        new EventDelegate(() => { Debug.LogError("DECLINE"); }), priority, true);
    }
}
