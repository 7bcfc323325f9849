/*
 * Shows at most one time buyout UI at a time, for the ICanTimeBuyout the caller passes in. The UI
 * is created under the centre anchor and made to follow a helper object placed at the target's
 * TimeBuyoutUIPosition, and any camera scroll reported through the ICameraSubscriber callback
 * hides it.
 */
using FluxCore;
using UnityEngine;

public class FarmTimeBuyoutControl : MonoBehaviour, ICameraSubscriber
{
	private TimeBuyoutUI activeBuyoutUI;
    private GameObject timeBuyoutTemplateUI;
    private GameObject targetParent;
    private CameraScrollController toListenCameraScrollController;


    public static FarmTimeBuyoutControl Instance
    {
        get; private set;
    }

    // Unity functions
    private void Start()
    {
        if(Instance != null)
        {
            LogManager.Instance.logError("Multiple instances of FarmTimeBuyoutControl");
            return;
        }

        // Load Template
        timeBuyoutTemplateUI = Resources.Load<GameObject>("Prefabs/Menu/Farm/TimeDisplay");
        targetParent = Util.FindAnchor(UIAnchor.Side.Center).gameObject;

        Instance = this;

        toListenCameraScrollController = Camera.main.GetComponent<CameraScrollController>();
        Subscribe();
    }

    private void OnDestroy()
    {
        Instance = null;

        CancelSubscription();
    }

    // Helpers
    public void showBuyout(ICanTimeBuyout timeBuyoutable)
    {
        if(timeBuyoutable == null)
        {
            LogManager.Instance.logError("Given Buyoutable is null");
            return;
        }

        // Asking again for the target already on screen keeps the current UI; a different target
        // replaces it.
        if(activeBuyoutUI != null && activeBuyoutUI.targetTimeBuyoutable == timeBuyoutable)
        {
            Debug.LogError("Same buyout requested");
            return;
        }
        else
        {
            if(activeBuyoutUI != null)
            {
                Util.SafetyDestroy(activeBuyoutUI.gameObject);
                activeBuyoutUI = null;
            }
        }

        // Create UI
        activeBuyoutUI = NGUITools.AddMissingComponent<TimeBuyoutUI>(timeBuyoutTemplateUI != null ? NGUITools.AddChild(targetParent, timeBuyoutTemplateUI) : NGUITools.AddChild(targetParent));
        // The close callback clears the reference, so the next showBuyout starts fresh.
        activeBuyoutUI.init(timeBuyoutable, 30f, () => {
            activeBuyoutUI = null;
        });

        // Create target follow gameobject for the ui
        GameObject targetFollowObject = new GameObject("TimeBuyoutable FollowObject: " + (timeBuyoutable as MonoBehaviour).name);
        targetFollowObject.AddComponent<ExistsWhenTargetExists>().target = activeBuyoutUI.gameObject;
        targetFollowObject.transform.position = timeBuyoutable.TimeBuyoutUIPosition();

        // The UI follows the helper's transform, and repositionSelfToTarget places it on the
        // helper straight away.
        NGUITools.AddMissingComponent<UIFollowTarget>(activeBuyoutUI.gameObject).target = targetFollowObject.transform;
        activeBuyoutUI.GetComponent<UIFollowTarget>().repositionSelfToTarget();
    }

    public void hideBuyout()
    {
        if(activeBuyoutUI == null)
        {
            return;
        }

        // The reference is dropped at once, so a new buyout can be shown while the old UI runs its
        // destroy sequence.
        activeBuyoutUI.startDestroySequence();
        activeBuyoutUI = null;
    }

    public void Subscribe()
    {
        toListenCameraScrollController.AddDelegate(this);
    }

    public void CancelSubscription()
    {
         // The null check covers a duplicate instance that returned from Start before finding the
         // camera controller.
         if(toListenCameraScrollController != null)
        {
            toListenCameraScrollController.RemoveDelegate(this);
        }
    }

    // Callback
	public void CameraPositionChanged(Vector3 deltaPosition)
    {
        // A zero delta leaves the UI open; any actual scroll hides it.
        if(deltaPosition.magnitude == 0)
        {
            return;
        }

        hideBuyout();
    }
}
