public class DecorationInfoPopUp : PopUpBase
{
    public UIButton closeButton;

    private void Start()
    {
        Init();
        // The close tween plays on this popup, and destruction waits for the tween's onFinished.
        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);
    }

    public void CloseButtonClicked()
    {
        DestroyPopup();
    }
}
