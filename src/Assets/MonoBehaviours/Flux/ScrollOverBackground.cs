/*
 * Turns touches on the background into camera scrolling and taps. A touch released within 150 ms
 * first closes an open decoration panel (going back to the Action state), else an open main menu,
 * else moves the character if this object has a CharacterMoveController. Every touch end and every
 * move or stationary phase slides the camera.
 */
using UnityEngine;

public class ScrollOverBackground : TouchReceiver
{
    /// <summary>
    /// The time limit in milliseconds for a touch to count as a tap.
    /// </summary>
    const float CHARACTER_INTERACTION_TIMER = 150.0f;
    public UITweener decorTweener;
    public MainMenuButtonUI mainButtonUI;
    public UITweener mainMenuTweener;

    private CameraScrollController cameraController;
    private float touchBeginTime;
    
    void Start () 
    {
        Init();
        cameraController = Camera.main.GetComponent<CameraScrollController>();
        // If no tweener is set in the inspector, the one on the panel tagged "DecorationPanel" is
        // used, when that panel exists.
        if (decorTweener == null)
        {
            GameObject decorationPanel = ManagerBase<UIManager>.Instance.GetPanelByTag("DecorationPanel");
            if (decorationPanel != null)
            {
                decorTweener = decorationPanel.GetComponent<UITweener>();
            }
        }
    }

    public float GetTouchDuration()
    {
        // Both times are in milliseconds since startup, so a touch begun at 1000 ms and ended at
        // 1120 ms lasts 120 ms and counts as a tap.
        return Time.realtimeSinceStartup * 1000f - touchBeginTime;
    }

    public void TouchBegin(Touch touch)
    {
        // Stops any ongoing camera slide when a new touch starts.
        cameraController.ResetCurrentSpeed();
        touchBeginTime = Time.realtimeSinceStartup * 1000f;
    }

    public override void TouchDetected(Touch touch)
    {
        if ((touch.phase == TouchPhase.Began))
        {
            TouchBegin(touch);
        }
        else if ((touch.phase == TouchPhase.Moved) || (touch.phase == TouchPhase.Stationary))
        {
            TouchMoved(touch);
        }
        else if ((touch.phase == TouchPhase.Ended) || (touch.phase == TouchPhase.Canceled))
        {
            TouchEnd(touch);
            // This object is released as the active touch target once the touch ends or is
            // cancelled.
            ManagerBase<TouchManager>.Instance.RemoveActiveGameObject(gameObject);
        }
    }

    public void TouchEnd(Touch touch)
    {
        if (GetTouchDuration() < CHARACTER_INTERACTION_TIMER)
        {
            // A tween that is not in its initial state is taken to mean its panel is open, and it
            // is played in reverse to close it.
            if (decorTweener != null && !decorTweener.IsInInitialState())
            {
                decorTweener.PlayReverse();
                ManagerBase<GameManager>.Instance.ChangeGameState(GameStateKeys.Action);
            }
            else if (mainMenuTweener != null && !mainMenuTweener.IsInInitialState())
            {
                mainMenuTweener.PlayReverse();
                mainButtonUI.CloseMainMenu();
            }
            else
            {
                CharacterMoveController moveControl = gameObject.GetComponent<CharacterMoveController>();
                if (moveControl != null)
                {
                    moveControl.MoveCharacter(touch);
                }
            }
        }
        
        cameraController.SlideCamera(touch);
    }

    public void TouchMoved(Touch touch)
    {
        cameraController.SlideCamera(touch);
    }
}
