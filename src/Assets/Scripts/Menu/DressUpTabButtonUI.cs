/*
 * Handles a tab click: it reports its category to the dress-up camera and returns the dress-up
 * platform to its default state, using references found once in Start.
 */
using FluxCore;
using UnityEngine;

public class DressUpTabButtonUI : MonoBehaviour
{
    public string category;

    private DressUpCameraController cameraController;

    private DressUpPlatform dressUpPlatform;

    public void TabButtonClicked()
    {
        if (cameraController != null)
        {
            cameraController.CategoryChanged(category);
        }

        // A missing platform is logged and the tween is skipped, while the camera call above still
        // happens.
        if (dressUpPlatform == null)
        {
            SingletonComponent<LogManager>.Instance.logError("DressUpPlatform is null");
            return;
        }

        dressUpPlatform.TweenToDefaultState(false);
    }

    private void Start()
    {
        if (cameraController == null)
        {
            cameraController = FindObjectOfType<DressUpCameraController>();
        }

        if (dressUpPlatform == null)
        {
            dressUpPlatform = ManagerBase<CharacterManager>
                .Instance.character.GetComponentInParent<DressUpPlatform>();
        }
    }
}
