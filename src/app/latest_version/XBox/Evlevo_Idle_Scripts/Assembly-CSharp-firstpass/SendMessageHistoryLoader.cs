/*
 * Builds the chat history with one friend in an NGUI table. LoadMenu fetches the messages
 * exchanged with fInfo and creates a message prefab for each one, in timestamp order, under the
 * table. It then repositions the table and resets the scroll view whenever the table repositions.
 * As a message subscriber, it appends incoming personal messages from that friend; Subscribe and
 * CancelSubscription register and unregister it with MessageManager.
 */
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;

public class SendMessageHistoryLoader : BaseUI, IMessageSubscriber {
    public FriendInfo fInfo;
    public UITable table;
    int historySize = 0;
    List<FluxMessageInfo> messages;

    private void CreateMessage(FluxMessageInfo messageInfo, bool isMine = false) {
        var child = gameObject.AddChild("Prefabs/Menu/SendMessagePopUp_Message");
        child.transform.parent = table.transform;
        // Names run Message1, Message2 and so on, taken from historySize before it is incremented.
        child.name = "Message" + (historySize + 1);

        // AddMissingComponent reuses the component if the prefab already carries one.
        var logUI = NGUITools.AddMissingComponent<SendMessagePopUpMessageUI>(child);
        logUI.messageInfo = messageInfo;
        logUI.isMine = isMine;

        ++historySize;
    }

    void LoadMenu() {
        if (fInfo != null) {
            // Sorting by timestamp means the oldest message is created first and sits first in the
            // table.
            messages = MessageManager.Instance.GetMessagesBetweenFriend(fInfo.Id).OrderBy(m => m.Timestamp).ToList();
        }

        historySize = 0;

        var maxCount = messages.Count;
        for (var i = 0; i < maxCount; ++i) {
            // A message counts as mine when its sender is not the friend.
            CreateMessage(messages[i], fInfo != null && messages[i].senderId != fInfo.Id);
        }

        table.Reposition();
        table.onReposition += TableReposition;
    }

    void Start() {
        Init();
        LoadMenu();
    }

    void TableReposition() {
        gameObject.GetComponent<UIScrollView>().ResetPosition();
    }

    #region IMessageSubscriber

    public void CancelSubscription() {
        if (MessageManager.IsManagerActive()) {
            MessageManager.Instance.RemoveDelegate(this);
        }
    }

    public void MessageArrived(List<FluxMessageInfo> mList) {
        if (mList == null) {
            LogManager.Instance.logError("mList cannot be null");
            return;
        }

        foreach (var msg in mList) {
            // Only personal messages from this friend are added. They go to the end of the list
            // without re-sorting and are shown as not mine.
            if (msg.MessageType == FluxMessageType.msg_type_personal && msg.senderId == fInfo.Id) {
                CreateMessage(msg);
                messages.Add(msg);
            }
        }
    }

    public void MessageSent(FluxMessageBase message, string toFriend, FluxMessageType mType) {
        Debug.LogError("SendMessageHistoryLoader --> MessageSent");
    }

    public void Subscribe() {
        MessageManager.Instance.AddDelegate(this);
    }
    #endregion IMessageSubscriber
}
