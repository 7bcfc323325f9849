/*
 * Builds and configures a generic confirmation dialog from a ConfirmationPopUp.PopUpData object.
 * The static CreatePopUp helpers wrap their arguments in a PopUpMeta and ask PopUpManager to open
 * the "ConfirmationPopUp" pop-up. Unity then calls Start, which runs Init. Init reads that data,
 * picks a one-button or two-button layout, fills the labels and attaches the caller's delegates to
 * the buttons. It then attaches the close animation to the buttons and sets whether the cross
 * button is shown.
 */
using FluxCore;
using UnityEngine;

public class ConfirmationPopUp : PopUpBase
{
    public enum Mode
    {
        OneButton = 0,
        TwoButton
    }

    /// <summary>
    /// Title and Message go straight onto the labels. MessageReplacementList is handed to the
    /// information label's LocalizedLabelUI. The three bool flags default to true, so the cross
    /// button is shown and each button closes the dialog unless the caller clears the flag.
    /// </summary>
    public class PopUpData : PopUpDataBase
    {
        public string Title;
        public string Message;
        public string[] MessageReplacementList;

        public string AcceptText;
        public string DeclineText;
        public EventDelegate AcceptDelegate;
        public EventDelegate DeclineDelegate;
        public EventDelegate CrossButtonDelegate;

        public bool ShowCrossButton = true;
        public bool CloseOnAccept = true;
        public bool CloseOnDecline = true;
    }

    public GameObject oneButtonModeRoot;
    public GameObject twoButtonModeRoot;
    public UIButton crossButton;
    public UIButton oneButtonModeAccept;
    public UIButton twoButtonModeAccept;
    public UIButton twoButtonModeDecline;
    public UILabel informationLabel;
    public UILabel titleLabel;

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Passes localization keys rather than display text, and shows only the accept button with no
    /// accept delegate.
    /// </summary>
    public static void CreateAlreadyTherePopUp()
    {
        CreatePopUp(
            "ui.popup.alreadythere.title",
            "ui.popup.alreadythere.info",
            "ui.popup.alreadythere.okbutton.label");
    }

    /// <summary>
    /// Passes literal text instead of keys. With no decline text, the dialog uses the one-button
    /// layout.
    /// </summary>
    public static void CreateNotEnoughEnergyPopUp()
    {
        CreatePopUp(
            "ENERGY",
            "You are tired. Can't do anything.",
            "Meh. Ok.");
    }

    /// <summary>
    /// Returns whatever PopUpManager reports for opening the pop-up named "ConfirmationPopUp" with
    /// the given meta.
    /// </summary>
    public static bool CreatePopUp(PopUpMeta confirmationPopUpMeta)
    {
        return ManagerBase<PopUpManager>.Instance.CreatePopUp("ConfirmationPopUp", confirmationPopUpMeta);
    }

    /// <summary>
    /// Through this overload, CloseOnAccept and CloseOnDecline keep their true defaults, and no
    /// replacement list or cross-button delegate can be supplied. Leaving declineButton empty
    /// selects the one-button layout.
    /// </summary>
    public static void CreatePopUp(
        string title,
        string message,
        string acceptButton,
        EventDelegate acceptDelegate = null,
        string declineButton = "",
        EventDelegate declineDelegate = null,
        int priority = 0,
        bool showCrossButton = true)
    {
        CreatePopUp(new PopUpMeta
        {
            Data = new PopUpData
            {
                Title = title,
                Message = message,
                AcceptText = acceptButton,
                AcceptDelegate = acceptDelegate,
                DeclineText = declineButton,
                DeclineDelegate = declineDelegate,
                ShowCrossButton = showCrossButton
            },
            Priority = priority
        });
    }

    protected override void Init()
    {
        base.Init();

        // If the pop-up was opened without data, or with another pop-up's data type, the error is
        // logged and none of the labels, buttons or layout below are set.
        var confirmationPopUpData = popUpData as PopUpData;
        if (confirmationPopUpData == null)
        {
            SingletonComponent<LogManager>.Instance.logError("[ConfirmationPopUp] PopUpData must be set");
            return;
        }

        InitializeConfirmationPopUp(confirmationPopUpData.Title, confirmationPopUpData.Message, confirmationPopUpData.AcceptText, confirmationPopUpData.AcceptDelegate, confirmationPopUpData.DeclineText, confirmationPopUpData.DeclineDelegate);

        if (confirmationPopUpData.MessageReplacementList != null)
        {
            informationLabel.GetComponent<LocalizedLabelUI>().SetReplacementList(confirmationPopUpData.MessageReplacementList);
        }

        // These close handlers are added after InitializeConfirmationPopUp has attached the
        // caller's delegates, so the caller's delegate sits ahead of ClosePopUpAnimation in each
        // onClick list.
        if (confirmationPopUpData.CloseOnAccept)
        {
            oneButtonModeAccept.onClick.Add(new EventDelegate(ClosePopUpAnimation));
            twoButtonModeAccept.onClick.Add(new EventDelegate(ClosePopUpAnimation));
        }

        if (confirmationPopUpData.CloseOnDecline)
        {
            twoButtonModeDecline.onClick.Add(new EventDelegate(ClosePopUpAnimation));
        }

        // The cross button is hidden or shown here, but no close action is attached to it in this
        // class; only CrossButtonDelegate is added.
        crossButton.gameObject.SetActive(confirmationPopUpData.ShowCrossButton);

        if (confirmationPopUpData.CrossButtonDelegate != null)
        {
            AddCrossButtonAction(confirmationPopUpData.CrossButtonDelegate);
        }
    }

    private void AddAcceptButtonAction(EventDelegate ed)
    {
        oneButtonModeAccept.onClick.Add(ed);
        twoButtonModeAccept.onClick.Add(ed);
    }

    private void AddCrossButtonAction(EventDelegate ed)
    {
        crossButton.onClick.Add(ed);
    }

    private void AddDeclineButtonAction(EventDelegate ed)
    {
        twoButtonModeDecline.onClick.Add(ed);
    }

    private void InitializeConfirmationPopUp(string title, string message, string acceptButton, EventDelegate acceptDelegate = null, string declineButton = "", EventDelegate declineDelegate = null)
    {
        // A decline text of null or "" gives Mode.OneButton, while any text such as "No" gives
        // Mode.TwoButton. The decline text and delegate are still written to the hidden two-button
        // decline button.
        SetState(string.IsNullOrEmpty(declineButton) ? Mode.OneButton : Mode.TwoButton);
        SetTitleTextTo(title);
        SetInformationTextTo(message);
        SetAcceptButtonTextTo(acceptButton);
        SetDeclineButtonTextTo(declineButton);
        AddAcceptButtonAction(acceptDelegate);
        AddDeclineButtonAction(declineDelegate);
    }

    private void SetAcceptButtonTextTo(string newText)
    {
        // Passing true includes inactive children, because SetState leaves one of the two button
        // roots inactive. Both accept buttons always get the same text, and each uses the first
        // label found under it.
        oneButtonModeAccept.GetComponentsInChildren<UILabel>(true)[0].text = newText;
        twoButtonModeAccept.GetComponentsInChildren<UILabel>(true)[0].text = newText;
    }

    private void SetDeclineButtonTextTo(string newText)
    {
        twoButtonModeDecline.GetComponentsInChildren<UILabel>(true)[0].text = newText;
    }

    private void SetInformationTextTo(string newText)
    {
        informationLabel.text = newText;
    }

    private void SetState(Mode mode)
    {
        // Both roots are switched off first, so for either defined Mode exactly one layout ends up
        // visible.
        oneButtonModeRoot.SetActive(false);
        twoButtonModeRoot.SetActive(false);

        switch (mode)
        {
            case Mode.OneButton:
                oneButtonModeRoot.SetActive(true);
                break;
            case Mode.TwoButton:
                twoButtonModeRoot.SetActive(true);
                break;
        }
    }

    private void SetTitleTextTo(string newText)
    {
        titleLabel.text = newText;
    }
}
