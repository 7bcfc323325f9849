using FluxCore.DataGenerator;
using UnityEngine;

/// <summary>
/// A line of the message history of the send-message pop-up: the text of a personal message, on the right when the
/// player wrote it and on the left when the friend did.
/// </summary>
public class SendMessagePopUpMessageUI : MonoBehaviour
{
    public FluxMessageInfo messageInfo;
    public bool isMine;

    public UILabel messageLabel;

    private void Start()
    {
        if (messageLabel == null)
            return;
        messageLabel.text = messageInfo.MessageContext;
        messageLabel.pivot = isMine ? UIWidget.Pivot.Right : UIWidget.Pivot.Left;
    }
}
