/*
 * Menu of shortcuts. Start wires the close tween to destroy the pop-up. Public methods load a
 * scene with the "DefaultLoading" screen, or open another pop-up and close this one. They can also
 * start a minigame, which happens only when the minigame's meta is loaded and IsPlayable allows
 * it; otherwise nothing happens.
 */
using UnityEngine;

public class GoToScenePopUp : PopUpBase
{
    public UIButton closeButton;

    public readonly string scene_farm = "Farm";
    public readonly string scene_townCenter = "TownCenter";

    public readonly Minigame minigame_basket = Minigame.BasketBall;
    public readonly Minigame minigame_cutter = Minigame.FruitCutter;
    public readonly Minigame minigame_piano = Minigame.PianoTile;

    private void Start()
    {
        base.Init();
        closeButton.GetComponent<UIPlayTween>().tweenTarget = gameObject;
        EventDelegate.Add(closeButton.GetComponent<UIPlayTween>().onFinished, CloseButtonClicked);
    }

    public void GoToScene(string sceneName)
    {
        ManagerBase<GameManager>.Instance.LoadNextScene(sceneName, true, "DefaultLoading");
    }

    public void OpenPopup(string popUpName)
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp(popUpName);
        // The new pop-up is requested before this one is destroyed.
        CloseButtonClicked();
    }

    public void PlayMiniGame(Minigame gameName)
    {
        if (ManagerBase<MiniGameManager>.Instance.Metas[gameName].isLoaded == true && ManagerBase<MiniGameManager>.Instance.IsPlayable(gameName, true))
        {
            ManagerBase<MiniGameManager>.Instance.LoadMiniGame(gameName);
        }
    }

    private void CloseButtonClicked()
    {
        DestroyPopup();
    }
}
