/*
 * Two-stage rating prompt. The first content asks whether the player enjoys the game; the second
 * asks for a rating. Init picks the content from the popup data and logs which one was shown. Each
 * button logs its own action, invokes the data's yesAction or noAction if set, and closes the
 * popup.
 */
using UnityEngine.Events;
using FluxCore;

public class RateUsPopUp : PopUpBase
{
    /// <summary>
    /// Set in Init; replaced by a default first-content instance when no matching data was given.
    /// </summary>
    private RateUsPopUp.PopUpData data;
    public UnityEngine.GameObject firstContent;
    public UnityEngine.GameObject secondContent;
    public LocalizedLabelUI descriptionLabel;
    public string enjoyDescriptionKey;
    public string rateUsDescriptionKey;
    public UIButton askLater;
    public UIButton enjoyNo;
    public UIButton enjoyYes;
    public UIButton rateNow;


    public enum ContentOrder
    {
        FirstContent,
        SecondContent
    }

    public class PopUpData : PopUpDataBase
    {
        public ContentOrder currentContent;
        public UnityAction yesAction;
        public UnityAction noAction;
    }

    /// <summary>
    /// AskLater and GoToFeedback invoke noAction; RateNow and GoToRateUs invoke yesAction.
    /// </summary>
    public void AskLaterButton()
    {
        SingletonComponent<LogManager>.Instance.logAction(603020);

        if (this.data.noAction != null)
            this.data.noAction();

        this.DestroyPopup();
    }

    public void GoToFeedbackButton()
    {
        SingletonComponent<LogManager>.Instance.logAction(601030);

        if (this.data.noAction != null)
            this.data.noAction();
        
        this.DestroyPopup();
    }

    public void GoToRateUsButton()
    {
        SingletonComponent<LogManager>.Instance.logAction(601020);

        if (this.data.yesAction != null)
            this.data.yesAction();

        this.DestroyPopup();
    }

    public void RateNowButton()
    {
        SingletonComponent<LogManager>.Instance.logAction(603010);

        if (this.data.yesAction != null)
            this.data.yesAction();

        this.DestroyPopup();
    }

    private void Start()
    {
        this.Init();
    }

    protected override void Init()
    {
        base.Init();

        // A missing or differently typed data object gives first content with no callbacks, so the
        // buttons only log and close.
        data = this.popUpData as RateUsPopUp.PopUpData;
        if (data == null)
        {
            data = new RateUsPopUp.PopUpData();
            data.currentContent = RateUsPopUp.ContentOrder.FirstContent;
        }

        if (data.currentContent == RateUsPopUp.ContentOrder.FirstContent)
        {
            firstContent.SetActive(true);
            secondContent.SetActive(false);
            this.descriptionLabel.SetLocalizationTextKey(enjoyDescriptionKey);
            
            // Logs one action when the rate manager's CooldownIndex is 0 and another otherwise.
            if (SingletonComponent<RateAppManager>.Instance.CooldownIndex == 0)
            {
                SingletonComponent<LogManager>.Instance.logAction(601000);
            }
            else
            {
                SingletonComponent<LogManager>.Instance.logAction(602000);
            }
        }
        else if (data.currentContent == RateUsPopUp.ContentOrder.SecondContent)
        {
            firstContent.SetActive(false);
            secondContent.SetActive(true);
            this.descriptionLabel.SetLocalizationTextKey(rateUsDescriptionKey);
            SingletonComponent<LogManager>.Instance.logAction(603000);

        }
    }
      
}
