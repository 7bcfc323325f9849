/*
 * Toggles a menu by playing two tweens together, forward to open or in reverse to close, choosing
 * by whether the target tween is in its initial state.
 */
using UnityEngine;

public class MainMenuButtonUI : BaseUI 
{
    [SerializeField] private UITweener _arrowTween;
    [SerializeField] private UITweener _tweenTarget;

    public void CloseMainMenu()
    {
        _tweenTarget.PlayReverse();
        _arrowTween.PlayReverse();
    }

    public void OnButtonClick()
    {
        if (_tweenTarget.IsInInitialState())
            OpenMainMenu();
        else
            CloseMainMenu();
    }

    public void OpenMainMenu()
    {
        _tweenTarget.PlayForward();
        _arrowTween.PlayForward();
    }
}
