/*
 * Queues the payment-failure popup at payment-result priority; Start initializes the base and
 * makes the okay button play the close animation.
 */
using UnityEngine;

public class PaymentFailedPopUp : PopUpBase
{
    [SerializeField]
    private UIButton okayButton;


    public static void Create()
    {
        var meta = new PopUpMeta {Priority = PopUpMeta.PriorityPaymentResult};
        ManagerBase<PopUpManager>.Instance.CreatePopUp("PaymentFailedPopUp", meta);
    }
    void Start()
    {
        Init();

        EventDelegate.Add(okayButton.onClick, ClosePopUpAnimation);
    }

}
