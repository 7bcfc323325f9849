/*
 * Opens the friends pop-up. Start makes the close button's tween play on the whole pop-up,
 * destroys it when the tween finishes, and logs a fixed action code.
 */
using FluxCore;

public class FriendPopUp : PopUpBase
{
    public UIButton closeButton;

    private void Start()
    {
        Init();
        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);

        SingletonComponent<LogManager>.Instance.logAction(1201000);
    }

    public void CloseButtonClicked()
    {
        DestroyPopup();
    }
}
