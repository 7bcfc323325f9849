using FluxCore.DataGenerator;

/// <summary>
/// A gift (or visit gift) in the inbox: who sent it, and two states, 0 for a gift still wrapped and 1 for one opened.
/// Opening it claims it (SocialInteractionManager.ClaimGift), within the day's limit of received gifts.
/// </summary>
public class InboxMessageButtonUI : ConditionalButtonUI
{
    private const int ClosedState = 0;
    private const int OpenedState = 1;

    public FluxMessageInfo message;

    public InboxMenuLoader menuLoader;

    public UILabel senderLabel;

    private void Start()
    {
        Init();
        if (conditionalGroups.Count == 0)
        {
            conditionalGroups.Add(NGUITools.AddChild(gameObject));
            conditionalGroups.Add(NGUITools.AddChild(gameObject));
        }
        // A gift message says who sent it.
        if (senderLabel != null)
        {
            senderLabel.text = message.MessageContext;
        }
        ChangeState(message.State == MessageState.NEW ? ClosedState : OpenedState);
    }

    public void OpenGift()
    {
        if (currentState != ClosedState || !ManagerBase<SocialInteractionManager>.Instance.ClaimGift(message, 1207010))
        {
            return;
        }
        ChangeState(OpenedState);
        if (menuLoader != null)
        {
            menuLoader.ReArrangeMenu();
        }
    }
}
