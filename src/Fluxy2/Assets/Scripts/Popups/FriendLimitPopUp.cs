/// <summary>
/// Shows a friend-limit notice. Start makes the close button's tween play on the whole pop-up and
/// destroys it when the tween finishes. It copies friendLimit from PopUpData when that type is
/// given, and sets the FriendLimit placeholder to that number, which is 0 when no such data was
/// passed.
/// </summary>
public class FriendLimitPopUp : PopUpBase
{
    public class PopUpData : PopUpDataBase
    {
        public int friendLimit;
    }

    private const string FriendLimitReplacementKey = "FriendLimit";

    public LocalizedLabelUI descriptionLabel;
    public UIButton closeButton;
    int friendLimit;

    public void CloseButtonClicked()
    {
        DestroyPopup();
    }

    void Start()
    {
        base.Init();
        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);

        PopUpData data = popUpData as PopUpData;
        if(data != null)
        {
            friendLimit = data.friendLimit;
        }

        if(descriptionLabel != null)
        {
            string[] replacementList = {FriendLimitReplacementKey, friendLimit.ToString()};

            descriptionLabel.SetReplacementList(replacementList);
        }
    }
}
