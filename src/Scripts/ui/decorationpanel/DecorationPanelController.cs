/*
 * Controls the decoration side panel. Outside visit mode it registers with UIManager as
 * "DecorationPanel"; in visit mode it destroys itself. It slides open and closed through its
 * TweenPosition, optionally switching the game state between Decoration and Action, and it swaps
 * between a room tab and a shop tab. Choosing a room relabels the room tab, shows its panel and
 * reloads its DecorationTabLoader for that room. Unused assets are unloaded each time the closing
 * tween finishes.
 */
using com.calnero.xml;
using FluxCore;
using UnityEngine;

public class DecorationPanelController : MonoBehaviour
{
    public GameObject roomTabButton;
    public GameObject shopTabButton;
    public GameObject storageTabButton;
    public GameObject backgroundWithTop;
    public GameObject backgroundWithoutTop;
    public OneLineInfoBubble activeInfoBubble;

    /*****         METHODS         *****/
    #region Monobehaviors

    void Awake()
    {
        if (ManagerBase<VisitManager>.Instance.IsVisitMode())
        {
            // Destroyed at once in visit mode, so the panel is never registered.
            DestroyImmediate(gameObject);
        }
        else
        {
            ManagerBase<UIManager>.Instance.AddPanel("DecorationPanel", this.gameObject);
        }
    }

    void OnDestroy()
    {
        // Skips unregistering when UIManager is already gone.
        if (ManagerBase<UIManager>.IsManagerActive())
        {
            ManagerBase<UIManager>.Instance.RemovePanel("DecorationPanel");
        }
    }

    void Start()
    {
        // The room tab is activated first, then the shop, so the panel opens on the shop tab with
        // the storage button visible and the room tab hidden.
        this.ActivateRoomTab();
        this.ShopButtonClicked();
        EventDelegate.Add(this.GetComponent<TweenPosition>().onFinished, delegate ()
        {
            // Only the reverse, closing, tween frees unused assets.
            if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
            {
                Resources.UnloadUnusedAssets();
            }
        });
    }

    #endregion

    #region UI panel open/close methods

    public void OpenPanel(bool changeGameState = true)
    {
        this.gameObject.GetComponent<TweenPosition>().PlayForward();
        if (changeGameState)
        {
            ManagerBase<GameManager>.Instance.ChangeGameState(GameStateKeys.Decoration);
        }
    }

    public void ClosePanel(bool changeGameState)
    {
        this.gameObject.GetComponent<TweenPosition>().PlayReverse();

        if (changeGameState)
        {
            ManagerBase<GameManager>.Instance.ChangeGameState(GameStateKeys.Action);
        }
    }

    public void ClosePanelFromUI()
    {
        SingletonComponent<LogManager>.Instance.logAction(2109000, 0, null, null, 0, string.Empty, LogPriority.Low);
        this.ClosePanel(true);
    }

    #endregion

    #region UI button related methods

    public void InfoButtonClicked()
    {
        ManagerBase<PopUpManager>.Instance.CreatePopUp("DecorationInfoPopUp", null, null, null);
    }

    public void RoomSelected(string roomName)
    {
        this.ActivateRoomTab();

        // The label key comes from DecorationRoomMenuLoader.roomList. An unknown room name gives
        // an empty key.
        GameObject roomButton = roomTabButton.GetComponent<RoomSelectionButtonUI>().roomLabel.gameObject;
        roomButton.GetComponent<LocalizedLabelUI>().SetLocalizationTextKey(DecorationRoomMenuLoader.GetTranslationKey(roomName));

        GameObject tabPanel = roomTabButton.GetComponent<TabButton>().tabPanel;
        tabPanel.SetActive(true);
        tabPanel.GetComponent<DecorationTabLoader>().ReloadAll(roomName);
        // The shop tab button is hidden while a room's items are shown.
        this.shopTabButton.SetActive(false);
    }

    public void ShopButtonClicked()
    {
        DecorationTabLoader decorationTabLoader = this.GetComponentInChildren<DecorationTabLoader>();
        // GetComponentInChildren finds only active objects by default, so the loader may be
        // missing; recycling is skipped then.
        if (decorationTabLoader != null)
        {
            decorationTabLoader.RecyleAllButtons();
        }

        this.ActivateShopTab();
        this.shopTabButton.GetComponent<TabButton>().ActivateTab();
    }

    public void StorageButtonClicked()
    {
    }

    #endregion

    #region Helper methods

    void ActivateRoomTab()
    {
        this.DestroyInfoBubble();
        // The room tab and storage tab buttons are shown one at a time; ActivateShopTab does the
        // reverse.
        this.roomTabButton.SetActive(true);
        this.storageTabButton.SetActive(false);
        this.roomTabButton.GetComponent<TabButton>().ActivateTab();
    }

    void ActivateShopTab()
    {
        this.DestroyInfoBubble();
        this.storageTabButton.SetActive(true);
        this.roomTabButton.SetActive(false);
    }

    void DestroyInfoBubble()
    {
        if (this.activeInfoBubble != null)
        {
            GameObject.DestroyImmediate(this.activeInfoBubble.gameObject);
        }
    }

    #endregion
}
