/*
 * Polls twice a second and teleports the player near the camera once the player has stayed
 * off-screen, outside visit mode and with the camera stopped, for longer than the player's wait
 * time.
 */
using System.Collections;
using UnityEngine;

public class CharacterIdleTeleportController : MonoBehaviour
{
    private PlayerController playerController;
    private CameraScrollController camScrollController;

    private PlayerController PlayerController
    {
        get
        {
            if (playerController == null)
            {
                playerController = GetComponent<PlayerController>();
            }

            return playerController;
        }
    }

    private CameraScrollController CamScrollController
    {
        get
        {
            if (camScrollController == null)
            {
                camScrollController = Camera.main.GetComponent<CameraScrollController>();
            }

            return camScrollController;
        }
    }

    public IEnumerator IdleRoutine()
    {
        // Reset whenever any condition fails, so only an unbroken off-screen stretch counts.
        var invisibleTime = Time.realtimeSinceStartup;
        while (true)
        {
            if (!ManagerBase<VisitManager>.Instance.IsVisitMode() && !PlayerController.IsInCameraView() &&
                Mathf.Abs(CamScrollController.currentSpeed) <= 0.001f)
            {
                // Keeps firing on every poll while the stretch lasts. Example: with a 3-second
                // wait, the first poll past 3 s sends the event.
                if (Time.realtimeSinceStartup - invisibleTime > PlayerController.waitTimeToFollowCamera)
                {
                    PlayerController.PlayerFsm.SendEvent("TeleportNearCamera");
                }
            }
            else
            {
                invisibleTime = Time.realtimeSinceStartup;
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
