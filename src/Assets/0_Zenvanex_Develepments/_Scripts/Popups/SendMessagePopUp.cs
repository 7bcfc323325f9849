/*
 * Lets the player write a text message to one friend. Start wires the buttons, titles the popup
 * with the friend's id and name, and hands the friend to the child history loader. Sending reads
 * the child UIInput and passes a TEXT message to MessageManager.
 */
using UnityEngine;

using com.calnero.managers;

using FluxCore;
using FluxCore.Social;
using DataGenerator = FluxCore.DataGenerator;

public class SendMessagePopUp : PopUpBase {

	public class PopUpData : PopUpDataBase {
		public FriendInfo Friend;
	}


	public UIButton closeButton;
	public UILabel title;
	public UIButton sendButton;

	public void CloseButtonClicked() {
		DestroyPopup ();
	}

	public void SendMessageButtonClicked() 
	{
		var popupData = this.popUpData as PopUpData; 
		// The first UIInput among the children supplies the message body.
		string messageText = gameObject.GetComponentInChildren<UIInput>().value;

		FluxInboxMessage newMessage = new FluxInboxMessage();
		newMessage.MessageContext = messageText;

		SingletonComponent<MessageManager>.Instance.SendMessage(
			newMessage, 
			popupData.Friend.Id, 
			DataGenerator.FluxMessageType.TEXT, 
			null
		);

		SingletonComponent<LogManager>.Instance.log("SendMessageButtonClicked --> "+ messageText);
	}		

	// Use this for initialization
	void Start () {
		Init();
		
		EventDelegate.Add(sendButton.onClick, this.SendMessageButtonClicked);
		// The send button both sends on click and destroys the popup when its tween finishes.
		EventDelegate.Add(sendButton.GetComponent<UIPlayTween>().onFinished, this.CloseButtonClicked);

		closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
		EventDelegate.Add (closeButton.GetComponent<UIPlayTween> ().onFinished, this.CloseButtonClicked);

		var popupData = this.popUpData as PopUpData;

		if (this.title != null && popupData != null && popupData.Friend != null) 
		{
			// The title reads as id, " - ", then name; the history loader is only given a friend
			// inside this check.
			this.title.text = popupData.Friend.Id + " - " + popupData.Friend.CommonData.EvlevoName;

			var loadAndClose = gameObject.GetComponentInChildren<SendMessageHistoryLoader>();
			loadAndClose.fInfo = popupData.Friend;
		}
	}
}
