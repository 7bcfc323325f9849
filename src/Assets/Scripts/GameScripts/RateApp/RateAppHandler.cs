using FluxCore;
using UnityEngine;

/// <summary>
/// Asks the player to rate the game, on the RateAppManager's object. The game requests an ask when the player is idle
/// at home (RequestTrigger); when the RateAppManager says it is time, the RateUsPopUp first asks whether the player
/// enjoys the game, then whether to rate it now. Rating opens the store page; any other answer puts the ask off.
/// </summary>
public class RateAppHandler : MonoBehaviour
{
    private const string PopUpName = "RateUsPopUp";

    private static RateAppHandler instance;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static void RequestTrigger()
    {
        if (instance == null)
        {
            return;
        }

        RateAppManager manager = SingletonComponent<RateAppManager>.Instance;
        if (!manager.IsTimeToAsk()
            || ManagerBase<PopUpManager>.Instance.IsOpen(PopUpName)
            || ManagerBase<PopUpManager>.Instance.IsInQueue(PopUpName))
        {
            return;
        }

        ShowPopUp(RateUsPopUp.ContentOrder.FirstContent,
            () => ShowPopUp(RateUsPopUp.ContentOrder.SecondContent, manager.Rate, manager.Postpone),
            manager.Postpone);
    }

    private static void ShowPopUp(RateUsPopUp.ContentOrder content, UnityEngine.Events.UnityAction yesAction, UnityEngine.Events.UnityAction noAction)
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp(PopUpName, new PopUpMeta
        {
            Data = new RateUsPopUp.PopUpData
            {
                currentContent = content,
                yesAction = yesAction,
                noAction = noAction
            }
        });
    }
}
